#!/bin/bash
# Starts the web program and its stand-ins on 127.0.0.1, in the background:
#   the SQL Server stand-in (stubs/SqlServer), an SMTP server (python3-aiosmtpd), the Fasecolda and Cexper
#   stand-ins, the Oracle client stand-in for Mono (stubs/Oracle), fastcgi-mono-server4 with site/ and nginx in
#   front of it; then prints the site's address.
# Usage: ./start.sh [--fresh]   (--fresh: new, empty databases)
#        ./start.sh stop
# The ports come from site/web.config (appdomain, the connection string, mailSettings); the others follow
# the site's port. Logs, data and pids go to .run/.
set -euo pipefail
ROOT="$(cd "$(dirname "$0")" && pwd)"
RUN="$ROOT/.run"
CFG="$ROOT/site/web.config"

stop() {
  for f in "$RUN"/*.pid; do
    [ -e "$f" ] || continue
    kill "$(cat "$f")" 2>/dev/null || true
    rm -f "$f"
  done
  [ -e "$RUN/nginx.conf" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null || true
}
if [ "${1:-}" = "stop" ]; then stop; exit 0; fi

WEB_PORT=$(grep -o 'key="appdomain" value="http://127.0.0.1:[0-9]*' "$CFG" | grep -o '[0-9]*$')
SQL_PORT=$(grep -o 'Data Source=127.0.0.1,[0-9]*' "$CFG" | grep -o '[0-9]*$')
SMTP_PORT=$(grep -o '<network host="127.0.0.1" port="[0-9]*' "$CFG" | grep -o '[0-9]*$')
FCGI_PORT=$((WEB_PORT + 1))
FASECOLDA_PORT=$((WEB_PORT + 2))
CEXPER_PORT=$((WEB_PORT + 3))
export FASECOLDA_PORT CEXPER_PORT

stop
mkdir -p "$RUN" "$RUN/tz"
[ "${1:-}" = "--fresh" ] && rm -rf "$RUN/sqldata" "$RUN/oracle"
mkdir -p "$RUN/sqldata" "$RUN/oracle"

# The code asks for the Windows zone name: TZDIR holds a link of that name to Bogota's zone.
ln -sfn /usr/share/zoneinfo/America/Bogota "$RUN/tz/SA Pacific Standard Time"
export TZDIR="$RUN/tz" MONO_IOMAP=all
# Mono's OracleClient loads the Oracle stand-in (stubs/Oracle), one SQLite file per service under .run/oracle.
sh "$ROOT/stubs/Oracle/build.sh"
export LD_LIBRARY_PATH="$ROOT/stubs/Oracle${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" ORACLE_STUB_DATA="$RUN/oracle"

bg() { # name command...: runs in the background, output to .run/name.log
  local name=$1; shift
  nohup "$@" > "$RUN/$name.log" 2>&1 &
  echo $! > "$RUN/$name.pid"
}
wait_port() {
  for _ in $(seq 1 300); do
    (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
    sleep 0.2
  done
  echo "port $1 ($2) did not open; see $RUN/$2.log" >&2; exit 1
}

dotnet build -v q -nologo "$ROOT/stubs/SqlServer" -o "$RUN/sqlserver" > "$RUN/sqlserver-build.log"
bg sqlserver dotnet "$RUN/sqlserver/SqlServerStub.dll" --port "$SQL_PORT" --data "$RUN/sqldata" --catalog "GalterexProcesos=$ROOT/db/schema.sql,$ROOT/db/seed.sql" --scripts "$ROOT/stubs/SqlServer/catalogs"
bg smtp /usr/bin/python3 -u -m aiosmtpd -n -l "127.0.0.1:$SMTP_PORT"
bg fasecolda python3 -u "$ROOT/stubs/Fasecolda/fasecolda.py" --port "$FASECOLDA_PORT"
bg cexper python3 -u "$ROOT/stubs/Cexper/cexper.py" --port "$CEXPER_PORT"
bg fastcgi fastcgi-mono-server4 /applications=/:"$ROOT/site" /socket=tcp:127.0.0.1:$FCGI_PORT /loglevels=Standard

cat > "$RUN/nginx.conf" <<EOF
daemon on;
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events { worker_connections 64; }
http {
  access_log $RUN/nginx-access.log;
  client_body_temp_path $RUN/nginx-body;
  fastcgi_temp_path $RUN/nginx-fcgi;
  proxy_temp_path $RUN/nginx-proxy;
  server {
    listen 127.0.0.1:$WEB_PORT;
    root $ROOT/site;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
EOF
nginx -c "$RUN/nginx.conf"

wait_port "$SQL_PORT" sqlserver
wait_port "$SMTP_PORT" smtp
wait_port "$FASECOLDA_PORT" fasecolda
wait_port "$CEXPER_PORT" cexper
wait_port "$FCGI_PORT" fastcgi
wait_port "$WEB_PORT" nginx
echo "http://127.0.0.1:$WEB_PORT/"
