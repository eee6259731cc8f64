#!/bin/bash
# Starts a program or host example of the suite: ./start.sh NAME [args]. NAMEs are listed in README.md.
set -e
cd "$(dirname "$0")"
ROOT=$PWD
NAME="$1"; shift || true
[ -f bin/Lorrorio.Core.dll ] || dotnet build Lorrorio.sln -nologo -v q -clp:ErrorsOnly
source ./env.sh
case "$NAME" in
  coreui-example) exec mono bin/CoreUIExample.exe "$@" ;;
  *) echo "usage: ./start.sh NAME [args]   (NAMEs: see README.md)"; exit 2 ;;
esac
