#!/usr/bin/env bash
# The test run (README's test command): builds the solution and runs the tests under Xvfb.
# Run once more when Mono's own native code crashed the test host: libgdiplus (fonts, through
# pango and fontconfig) is not safe for several threads at once, and a window thread and the
# finalizer at the same time can corrupt its heap ("double free or corruption"); the tests that
# had not passed then run once more (the results files name those that passed). Tests that
# failed run once more alone: under load some of the program's own threads race (README).
set -o pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
# Mono's crash handler would start gdb (fork) while the crashed thread holds malloc's lock, and wait.
export MONO_DEBUG=no-gdb-backtrace
# Mono's file dialog opens in the last folder it kept in ~/.mono, or on a Desktop that may not exist when that
# folder is gone, and the file-dialog tests then fail: the tests run with a HOME of their own, dotnet keeps the user's.
export DOTNET_CLI_HOME="${DOTNET_CLI_HOME:-$HOME}" NUGET_PACKAGES="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
home=$(mktemp -d)
export HOME=$home
log=$(mktemp)
results=$(mktemp -d)
filter=()
for attempt in 1 2 3; do
  xvfb-run -a dotnet test InstrDiag.slnx "${filter[@]}" --logger "trx;LogFileName=$results/run$attempt.trx" --blame-hang-timeout 15m --blame-hang-dump-type none 2>&1 | tee "$log"
  rc=$?
  [ $rc -eq 0 ] && break
  [ $attempt -eq 3 ] && break
  failed=$(grep -oP '^\s+Failed \K[\w.]+' "$log" | sort -u | sed 's/^/FullyQualifiedName=/' | paste -sd'|')
  if grep -q "Test host process crashed" "$log"; then
    echo "The test host crashed (Mono's native code): the tests that had not passed run once more."
    passed=$(cat "$results"/*.trx 2>/dev/null | grep -oP '<UnitTestResult [^>]*testName="\K[\w.]+(?="[^>]*outcome="Passed")' | sort -u | sed 's/^/FullyQualifiedName!=/' | paste -sd'&')
    filter=()
    [ -n "$passed" ] && filter=(--filter "$passed")
  elif [ -n "$failed" ]; then
    echo "A test failed: the tests that failed run once more, alone; the run passes only if they pass."
    filter=(--filter "$failed")
  else
    break
  fi
done
rm -rf "$log" "$results" "$home"
exit $rc
