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
  function-selector)
    # xmlFunctions.xml is fetched from the address in the common setting Config\XMLFunctionsWebpage: a web server here.
    csharp -e 'Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Event 1\Common\Config").SetValue("XMLFunctionsWebpage", "http://127.0.0.1:8737/xmlfunctions.xml");'
    python3 -m http.server 8737 --bind 127.0.0.1 -d examples/function-selector/site >/dev/null 2>&1 & web=$!
    trap 'kill $web' EXIT
    mono bin/FunctionSelectorExample.exe "$@" ;;
  e1corecom)
    # The VB6-like client mails through the server it names: an SMTP stand-in here that prints what it gets.
    /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:8725 & mail=$!
    trap 'kill $mail' EXIT
    mono bin/E1CoreComExample.exe 127.0.0.1 8725 "$@" ;;
  evmerix)
    # Office Connector's Excel add-in, installed under %ProgramFiles% (here bin/ProgramFiles): an empty file, as the Excel stand-in reads none.
    addins="bin/ProgramFiles/Event 1/Office Connector"; mkdir -p "$addins" && touch "$addins/OfficeConnector.xla"
    [ $# -gt 0 ] || set -- tests/data/Excel/Plain.xlt tests/data/Excel/Report.xltx "Sample Company" jo secret
    ProgramFiles="$ROOT/bin/ProgramFiles" exec mono bin/EvmeRixExample.exe "$@" ;;
  jctran) bash stubs/Sage/host.sh && exec mono bin/JCTranExample.exe "$@" ;;
  setup|uninstaller)
    # msiexec and the legacy VB6 uninstallers are stand-ins (stubs/); the setup's packages sit beside it.
    # The legacy deployment is looked for under $PROGRAMFILES_X86 (Windows: %ProgramFiles(x86)%).
    cp stubs/msiexec/*.msi bin/
    exe=SetupOC2I.exe; [ "$NAME" = uninstaller ] && exe=Lorrorio.Legacy.Uninstaller.exe
    PATH="$ROOT/stubs/msiexec:$PATH" exec env "ProgramFiles(x86)=${PROGRAMFILES_X86:-$ROOT/bin/ProgramFilesX86}" mono "bin/$exe" "$@" ;;
  data-example) bash .ci/mariadb.sh && exec mono bin/DataExample.exe "$@" ;;
  paris) bash stubs/Timberline/host.sh && exec mono bin/ParisExample.exe "$@" ;;
  excel-example) exec mono bin/ExcelExample.exe "$@" ;;
  wizard) exec mono bin/WizardExample.exe "$@" ;;
  logmonitor) exec mono bin/Lorrorio.Core.LogMonitor.Launcher.exe "$@" ;;
  desktop)
    # The web site and mail server that the code's settings name (./start.sh website set ...), when on this machine.
    read -r site smtp <<<"$(mono bin/WebsiteHost.exe show)"
    # Each is started only when its port is free (a second start finds the first one's running).
    free() { ! (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
    if [[ $site =~ ^http://127\.0\.0\.1:([0-9]+)$ ]] && free "${BASH_REMATCH[1]}"; then python3 -m http.server "${BASH_REMATCH[1]}" --bind 127.0.0.1 -d examples/website/site >/dev/null 2>&1 & web=$!; fi
    if [[ $smtp =~ ^127\.0\.0\.1:([0-9]+)$ ]] && free "${BASH_REMATCH[1]}"; then /usr/bin/python3 -m aiosmtpd -n -l "$smtp" -c aiosmtpd.handlers.Mailbox "${MAILDIR:-/tmp/lorrorio-mail}" & mail=$!; fi
    trap 'kill $web $mail 2>/dev/null||:' EXIT
    mono bin/Lorrorio.OfficeConnector.Desktop.exe "$@" ;;
  website) exec mono bin/WebsiteHost.exe "$@" ;;
  octasks)
    # The templates are read from <system folder>/OC2/Reports/Starter (HKLM\SOFTWARE\Event 1\System Folder, else
    # /usr/share/Event 1), where the Starter package puts them: two samples there when it is missing.
    sys=$(csharp -e 'print(Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Event 1")?.GetValue("System Folder") ?? "/usr/share/Event 1")')
    [ -d "$sys/OC2/Reports/Starter" ] || { mkdir -p "$sys/OC2/Reports/Starter"; cp tests/data/Excel/Plain.xlt tests/data/Excel/Report.xltx "$sys/OC2/Reports/Starter/"; }
    exec mono bin/SageDesktopOCTasks.exe "$@" ;;
  *) echo "usage: ./start.sh NAME [args]   (NAMEs: see README.md)"; exit 2 ;;
esac
