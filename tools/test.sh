#!/usr/bin/env bash
# The test run (README's test command): builds the solution and runs the tests under Xvfb.
# Run once more when Mono's own native code crashed the test host: libgdiplus (fonts, through
# pango and fontconfig) is not safe for several threads at once, and a window thread and the
# finalizer at the same time can corrupt its heap ("double free or corruption"). A run in which a
# test failed is not run again.
set -o pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
# Mono's crash handler would start gdb (fork) while the crashed thread holds malloc's lock, and wait.
export MONO_DEBUG=no-gdb-backtrace
log=$(mktemp)
for attempt in 1 2; do
  xvfb-run -a dotnet test InstrDiag.slnx --blame-hang-timeout 15m --blame-hang-dump-type none 2>&1 | tee "$log"
  rc=$?
  [ $rc -eq 0 ] && break
  grep -q "Test host process crashed" "$log" || break
  grep -q "Failed: *0," "$log" || break
  echo "The test host crashed in Mono's native code: the tests run once more."
done
rm -f "$log"
exit $rc
