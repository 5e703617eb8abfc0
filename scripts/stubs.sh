#!/usr/bin/env bash
# Starts the outside-service stand-ins (stubs/Services: HTTP on 127.0.0.1:9100, SMTP on 127.0.0.1:2525) in the background,
# building them first if needed, unless 127.0.0.1:9100 already answers. Log: .run/stubs.log; what they keep: .run/stubs/.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
run="$root/.run"
exe="$root/stubs/Services/bin/Debug/net48/ObroLor.Stubs.Services.exe"
mkdir -p "$run/stubs"

answers() { curl -s -o /dev/null --max-time 2 http://127.0.0.1:9100/_stub/sms; }

if answers; then echo "Stand-ins already on http://127.0.0.1:9100/"; exit 0; fi
if [ ! -f "$exe" ] || [ -n "$(find "$root/stubs/Services" -newer "$exe" \( -name '*.cs' -o -name '*.csproj' \) -not -path '*/obj/*' -print -quit)" ]; then
  dotnet build "$root/stubs/Services/Services.csproj" -v q -nologo
fi
(cd "$run" && nohup mono "$exe" "$run/stubs" >>"$run/stubs.log" 2>&1 &)
for i in $(seq 1 60); do
  if answers; then echo "Stand-ins on http://127.0.0.1:9100/ and smtp 127.0.0.1:2525 (log $run/stubs.log)"; exit 0; fi
  sleep 0.5
done
echo "Stand-ins did not answer, see $run/stubs.log" >&2
exit 1
