#!/bin/bash
# Stand-in for the .NET Framework installer's registration, which mono does not write: the key
# HKLM\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full in mono's file registry, naming the framework
# version mono provides here (its highest API profile, /usr/lib/mono/<version>-api) and the release number
# Windows' installer of that version writes. Idempotent; env.sh runs it when the key is missing.
set -e
export NETFX_VERSION=$(ls -d /usr/lib/mono/4.*-api | sed 's|.*/\(.*\)-api|\1|' | sort -V | tail -1)
case "$NETFX_VERSION" in
  4.8) export NETFX_RELEASE=528040 ;;
  *) echo "register.sh: no release number known for .NET $NETFX_VERSION" >&2; exit 1 ;;
esac
csharp -e '
var full = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full");
full.SetValue("Version", System.Environment.GetEnvironmentVariable("NETFX_VERSION"));
full.SetValue("Release", int.Parse(System.Environment.GetEnvironmentVariable("NETFX_RELEASE")));
'
