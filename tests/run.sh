#!/usr/bin/env bash
# Builds RepairSAP.exe, then runs it as its users do, under Xvfb, on a fresh Mono file registry: one case a job.
cd "$(dirname "$0")/.." || exit 1
dotnet build src -nologo -v q || exit 1
exe=src/bin/Debug/net48/RepairSAP.exe log=src/bin/Debug/net48/RepairSAP.log
id='{62341062-29BC-4DCE-A87A-DC0CB19BF230}' key='{62341062-29bc-4dce-a87a-dc0cb19bf230}'
passed=0 failed=0
# Starts the exe and closes the information box if it shows; box is "box" when it was shown.
run() {
  rm -f "$log"
  box=$(timeout 120 xvfb-run -a bash -c 'mono "$0" >/dev/null 2>&1 & app=$!
    timeout 60 xdotool search --sync --name "Example Automation" key Return >/dev/null 2>&1 & x=$!
    wait $app; kill $x 2>/dev/null; wait $x && echo box' "$exe" 2>/dev/null)
}
check() {
  if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi
}
export MONO_REGISTRY_PATH=$(mktemp -d)
run
check "control not registered: the exception is logged, no box" \
  '[ -z "$box" ] && grep -q "NullReferenceException" "$log"'
bash stubs/register-control.sh
run
check "repair: AppID, DllSurrogate and the AppID keys are set, the missing AppID logged, the box shown" \
  '[ "$box" = box ] && grep -qz "name=\"AppID\"[^>]*>$id</value>" "$MONO_REGISTRY_PATH/ClassesRoot/wow6432node/clsid/$key/values.xml" &&
  grep -qz "name=\"DllSurrogate\"[^>]*type=\"string\"/>" "$MONO_REGISTRY_PATH/ClassesRoot/wow6432node/appid/$key/values.xml" &&
  [ -d "$MONO_REGISTRY_PATH/LocalMachine/software/classes/appid/$key" ] && grep -q "Last value AppID: $" "$log"'
run
check "repeated run: the AppID already is the GUID, nothing is logged" '[ "$box" = box ] && [ ! -e "$log" ]'
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
