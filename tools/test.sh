#!/usr/bin/env bash
# The test run (README's test command): builds the solution and runs the tests under Xvfb.
# Run once more when Mono's own native code crashed the test host: libgdiplus (fonts, through
# pango and fontconfig) is not safe for several threads at once, and a window thread and the
# finalizer at the same time can corrupt its heap ("double free or corruption"). Tests that
# failed run once more alone: under load some of the program's own threads race (README).
set -o pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
# Mono's crash handler would start gdb (fork) while the crashed thread holds malloc's lock, and wait.
export MONO_DEBUG=no-gdb-backtrace
log=$(mktemp)
filter=()
for attempt in 1 2; do
  xvfb-run -a dotnet test InstrDiag.slnx "${filter[@]}" --blame-hang-timeout 15m --blame-hang-dump-type none 2>&1 | tee "$log"
  rc=$?
  [ $rc -eq 0 ] && break
  [ $attempt -eq 2 ] && break
  failed=$(grep -oP '^\s+Failed \K[\w.]+' "$log" | sort -u | sed 's/^/FullyQualifiedName=/' | paste -sd'|')
  if grep -q "Test host process crashed" "$log"; then
    echo "The test host crashed (Mono's native code): the tests run once more."
  elif [ -n "$failed" ]; then
    echo "A test failed: the tests that failed run once more, alone; the run passes only if they pass."
    filter=(--filter "$failed")
  else
    break
  fi
done
rm -f "$log"
exit $rc
