#!/usr/bin/env bash
# Builds the module, prepares PostgreSQL (role, database, schemas, seed) and starts the site:
# nginx on http://127.0.0.1:8080/ -> fastcgi-mono-server4 -> src/ as the ASP.NET application.
# Running it again restarts the site on a fresh build. Config, pids and logs: /tmp/wrx-site/.
set -euo pipefail
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
RUN=/tmp/wrx-site
FASTCGI=127.0.0.1:9080
mkdir -p "$RUN/tmp"

# A site still running from an earlier start is stopped first (a rebuild under a running
# fastcgi-mono-server4 restarts its application, and requests can hang meanwhile).
bash "$ROOT/scripts/stop-site.sh" --keep-db

echo "== build"
dotnet build "$ROOT/src/Welririx.MeterManagement.Water.csproj" --nologo -v q

echo "== database"
if ! pg_lsclusters -h | awk '$1 == "15" && $2 == "main" { print $4 }' | grep -q online; then
    pg_ctlcluster 15 main start
    touch "$RUN/pg-started"
fi
for i in $(seq 60); do pg_isready -q -h 127.0.0.1 -p 5432 && break; sleep 1; done
admin() { (cd / && runuser -u postgres -- psql -v ON_ERROR_STOP=1 -qtA -c "$1"); }
if [ -z "$(admin "SELECT 1 FROM pg_roles WHERE rolname = 'welririx'")" ]; then
    admin "CREATE ROLE welririx LOGIN PASSWORD 'welririx'"
fi
if [ -z "$(admin "SELECT 1 FROM pg_database WHERE datname = 'welririx'")" ]; then
    admin "CREATE DATABASE welririx OWNER welririx"
fi
for f in stubs/Sql/Stubs.sql src/App_Data/Schema.sql stubs/Sql/Seed.sql; do
    if [ -f "$ROOT/$f" ]; then
        echo "   applying $f"
        PGPASSWORD=welririx PGOPTIONS='-c client_min_messages=warning' \
            psql -h 127.0.0.1 -U welririx -d welririx -v ON_ERROR_STOP=1 -q -o /dev/null -f "$ROOT/$f"
    else
        echo "   $f not there, skipped"
    fi
done

echo "== fastcgi-mono-server4 and nginx"
cat > "$RUN/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 256; }
http {
    access_log $RUN/nginx-access.log;
    client_body_temp_path $RUN/tmp/body;
    proxy_temp_path $RUN/tmp/proxy;
    fastcgi_temp_path $RUN/tmp/fastcgi;
    uwsgi_temp_path $RUN/tmp/uwsgi;
    scgi_temp_path $RUN/tmp/scgi;
    client_max_body_size 50m;
    server {
        listen 127.0.0.1:8080;
        root $ROOT/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_read_timeout 300s;
            fastcgi_pass $FASTCGI;
        }
    }
}
CONF
cd "$ROOT/src"
MONO_IOMAP=all setsid fastcgi-mono-server4 --applications="/:$ROOT/src" --socket="tcp:$FASTCGI" \
    --logfile="$RUN/fastcgi.log" --loglevels=Standard </dev/null >"$RUN/fastcgi.out" 2>&1 &
echo $! >"$RUN/fastcgi.pid"
nginx -p "$RUN/" -c "$RUN/nginx.conf" -e "$RUN/nginx-error.log"

echo "== waiting for http://127.0.0.1:8080/"
for i in $(seq 60); do
    CODE="$(curl -s -o /dev/null -m 120 -w '%{http_code}' http://127.0.0.1:8080/ || true)"
    case "$CODE" in
        000|502|503|504) sleep 2 ;;
        *) echo "site up on http://127.0.0.1:8080/ (/ answered $CODE)"; exit 0 ;;
    esac
done
echo "the site did not answer; see $RUN/fastcgi.out and $RUN/nginx-error.log" >&2
exit 1
