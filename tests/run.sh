#!/usr/bin/env bash
# The test command: builds, starts the servers the tests talk to (DNS, SMTP, SOCKS5 on 127.0.0.1),
# runs the tests under Mono and Xvfb, stops the servers, and ends with "N passed, N failed".
# Arguments are handed to the xunit runner (e.g. -class Tests.OptionsTests).
cd "$(dirname "$0")/.."
dotnet build FastMailVerifier.slnx -nologo -v q -clp:ErrorsOnly || exit 1
for d in 002_FastMailVerifier tests; do gcc -shared -fPIC -o $d/bin/Debug/net48/libwininet.so stubs/wininet.c || exit 1; done
pids=()
if ! pgrep -x dnsmasq >/dev/null; then
	dnsmasq --no-daemon --conf-file=/dev/null --no-resolv --no-hosts --listen-address=127.0.0.1 --bind-interfaces --port=53 --local=/test/ \
		--mx-host=good.test,localhost,10 --mx-host=pref.test,mx2.pref.test,20 --mx-host=pref.test,mx1.pref.test,10 \
		--host-record=nomx.test,127.0.0.1 2>/dev/null &
	pids+=($!)
fi
if ! pgrep -x microsocks >/dev/null; then
	microsocks -i 127.0.0.1 -p 1080 -u user -P pass >/dev/null 2>&1 &
	pids+=($!)
fi
postconf -e "inet_interfaces = loopback-only" "inet_protocols = ipv4" "mydestination = good.test, localhost" 2>/dev/null
if postfix status >/dev/null 2>&1; then postfix reload >/dev/null 2>&1; else postfix start >/dev/null 2>&1; stop_postfix=1; fi
sleep 1
log=$(mktemp)
MONO_IOMAP=all timeout 1200 xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
	tests/bin/Debug/net48/Tests.dll -noshadow -parallel none "$@" 2>&1 | tee "$log"
[ -n "${stop_postfix:-}" ] && postfix stop >/dev/null 2>&1
[ ${#pids[@]} -gt 0 ] && kill "${pids[@]}" 2>/dev/null
line=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" "$log" | tail -1)
total=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/'); errors=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/'); skipped=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
[ -z "$line" ] && { echo "0 passed, 1 failed"; exit 1; }
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$failed" = 0 ] && [ "$errors" = 0 ]
