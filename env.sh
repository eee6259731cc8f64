# Sourced by build.sh and start.sh: the environment the suite runs in under mono.
export MONO_IOMAP=all
# Stack frames carry their source file and line, as on Windows with the symbol files: the log's class
# and line columns and the trace exclusions read them.
export MONO_ENV_OPTIONS="--debug${MONO_ENV_OPTIONS:+ $MONO_ENV_OPTIONS}"
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-$HOME/.mono/registry}"
if [ -z "$DISPLAY" ]; then
  export DISPLAY=:97
  if ! xdpyinfo -display :97 >/dev/null 2>&1 && ! pgrep -f "Xvfb :97" >/dev/null; then
    (Xvfb :97 -screen 0 1280x1024x24 -nolisten tcp >/dev/null 2>&1 &)
    sleep 1
  fi
fi
# The stand-in accounting host (stubs/Sage): its private GAC, and the PostgreSQL that its
# "Timberline Data" ODBC driver reaches (stubs/Sage/host.sh starts it).
export MONO_GAC_PREFIX="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)/bin/Sage${MONO_GAC_PREFIX:+:$MONO_GAC_PREFIX}"
# The WMI stand-in (stubs/wmi): System.Management in a private GAC, found before mono's own.
export MONO_GAC_PREFIX="$MONO_GAC_PREFIX:$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)/bin/wmi"
export PGHOST=127.0.0.1 PGPORT=55432 PGDATABASE=timberline
# The user32/shell32 stand-in (stubs/win32, mapped by bin/mono.config) and the shell opener
# stand-in (stubs/shell/xdg-open, records what it is asked to open).
[ -f "$(dirname "${BASH_SOURCE[0]}")/bin/mono.config" ] || "$(dirname "${BASH_SOURCE[0]}")/stubs/win32/build.sh"
export MONO_CONFIG="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)/bin/mono.config"
export PATH="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)/stubs/shell:$PATH"
# The .NET Framework's registration that mono does not write (stubs/netfx), read by the environment report.
[ -d "$MONO_REGISTRY_PATH/LocalMachine/software/microsoft/net framework setup/ndp/v4/full" ] || "$(dirname "${BASH_SOURCE[0]}")/stubs/netfx/register.sh"
