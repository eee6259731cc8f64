#!/bin/bash
# Sets up the stand-in accounting host for Lorrorio.Paris; idempotent, run with env.sh sourced:
# - its application data directory bin/Timberline/Accounting, copied from tests/data/paris/Accounting
#   (dictionary, Misc\TS.NAM/TS.APL/TS.FLD, data folders), with the company list Shared\Config\Cpl.xsr
#   and the macro runner TSOBJECT.EXE (stubs/Timberline/TSOBJECT);
# - its registry values in mono's file registry, the "Timberline Data" ODBC driver's among them;
# - the driver's PostgreSQL (stubs/Sage/host.sh) holding the sample company's control tables (ts_ctl.sql).
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
ROOT=$(cd "$HERE/../.." && pwd)
: "${PGPORT:?source env.sh first}"
export HOST_APP="$ROOT/bin/Timberline" HOST_SYS="$ROOT/bin/Timberline/Accounting"

rm -rf "$HOST_SYS"
mkdir -p "$HOST_APP"
cp -r "$ROOT/tests/data/paris/Accounting" "$HOST_APP/"
# The file system here tells TS.CTL from ts.ctl, Windows does not.
for folder in "$HOST_SYS"/Data/*/; do ln "$folder/ts.ctl" "$folder/TS.CTL"; done
mkdir -p "$HOST_SYS/Shared/Config" "$HOST_SYS/SCREEN"
cat > "$HOST_SYS/Shared/Config/Cpl.xsr" <<XML
<?xml version="1.0" encoding="utf-8"?>
<Companies>
  <Company>
    <CompanyName>Sample Company</CompanyName>
    <DataFolders><DataFolder><DataFolderPath>$HOST_SYS/Data/Sample Company</DataFolderPath></DataFolder></DataFolders>
  </Company>
  <Company>
    <CompanyName>Closed Company</CompanyName>
    <DataFolders><DataFolder><DataFolderPath>$HOST_SYS/Data/Closed Company</DataFolderPath></DataFolder></DataFolders>
  </Company>
</Companies>
XML
cp "$ROOT/bin/TSOBJECT.exe" "$HOST_SYS/TSOBJECT.EXE"

export HOST_DRIVER=$(ls /usr/lib/*/odbc/psqlodbcw.so | head -1)
csharp -e '
var env = (System.Func<string, string>)System.Environment.GetEnvironmentVariable;
var general = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Timberline\General");
general.SetValue("Application Data Directory", env("HOST_APP"));
general.SetValue("System Directory", env("HOST_SYS"));
general.SetValue("CDVersion", "9.5.2");
Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Timberline\General").SetValue("Search Drives", "C");
Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\ODBC\ODBCINST.INI\ODBC Drivers").SetValue("Timberline Data", "Installed");
var driver = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\ODBC\ODBCINST.INI\Timberline Data");
driver.SetValue("Driver", env("HOST_DRIVER"));
driver.SetValue("Setup", env("HOST_DRIVER"));
Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Timberline\ODBC").SetValue("ScreenDirectory", env("HOST_SYS") + @"\SCREEN");
'

bash "$ROOT/stubs/Sage/host.sh"
PGOPTIONS=--client-min-messages=warning psql -q -X -v ON_ERROR_STOP=1 -h /tmp/lorrorio-timberline-pg -p "$PGPORT" -U postgres \
  -d "$PGDATABASE" -f "$ROOT/tests/data/paris/ts_ctl.sql" >/dev/null
