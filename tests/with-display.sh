#!/usr/bin/env bash
# Runs a command on a fresh X server (Xorg with the dummy driver, Mesa's GLX, and the
# XFree86-VidMode extension that GLUT game mode needs), then stops the server.
set -u
here=$(cd "$(dirname "$0")" && pwd)
display=:${TEST_DISPLAY:-42}
log=$(mktemp)
Xorg "$display" -config "$here/xorg-dummy.conf" -noreset -nolisten tcp -logfile "$log.log" >"$log" 2>&1 &
server=$!
for _ in $(seq 100); do xdpyinfo -display "$display" >/dev/null 2>&1 && break; sleep 0.1; done
DISPLAY=$display "$@"
status=$?
kill "$server"; wait "$server" 2>/dev/null
rm -f "$log" "$log.log"
exit $status
