#!/usr/bin/env bash
# Stops what scripts/start-site.sh started: nginx and fastcgi-mono-server4, and PostgreSQL when
# start-site had to start it. --keep-db leaves PostgreSQL running.
set -uo pipefail
RUN=/tmp/wrx-site

# Ends the process in the pid file if it is still the named program.
stop_pid() {
    local sFile="$RUN/$1.pid" sName="$2" iPid
    [ -f "$sFile" ] || return 0
    iPid="$(cat "$sFile")"
    if [ -n "$iPid" ] && tr '\0' ' ' <"/proc/$iPid/cmdline" 2>/dev/null | grep -q "$sName"; then
        kill "$iPid"
        for i in $(seq 20); do kill -0 "$iPid" 2>/dev/null || break; sleep 0.5; done
        kill -9 "$iPid" 2>/dev/null
        echo "stopped $1 ($iPid)"
    fi
    rm -f "$sFile"
}

stop_pid nginx nginx
stop_pid fastcgi fastcgi-mono-server4
if [ "${1:-}" != "--keep-db" ] && [ -f "$RUN/pg-started" ]; then
    pg_ctlcluster 15 main stop && echo "stopped PostgreSQL"
    rm -f "$RUN/pg-started"
fi
exit 0
