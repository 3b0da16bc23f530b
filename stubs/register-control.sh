#!/usr/bin/env bash
# Stand-in for the installer of the scripting control that RepairSAP repairs (a host program, not rebuilt):
# it only registers the control's CLSID key in Mono's file registry under $MONO_REGISTRY_PATH,
# where each key is a folder whose name is in lower case.
mkdir -p "${MONO_REGISTRY_PATH:?set MONO_REGISTRY_PATH}/ClassesRoot/wow6432node/clsid/{62341062-29bc-4dce-a87a-dc0cb19bf230}"
