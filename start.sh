#!/bin/bash
# Starts the program on 127.0.0.1: PostgreSQL (the data access stand-in's database, with db/schema.sql loaded),
# fastcgi-mono-server4 serving Lanmeria.EAP.RWS.UIP as the web root, and nginx in front of it.
# Settings: ERP_PORT (nginx, 8080), ERP_FCGI_PORT (9000), ERP_PG_PORT (5432). Stop with: bash start.sh stop
# With BUILD_SLOT set (a developer building beside others), the web root is that slot's build, under .slots/.
set -e
root="$(cd "$(dirname "$0")" && pwd)"
run="$root/run"
web="$root/Lanmeria.EAP.RWS.UIP"
if [ -n "$BUILD_SLOT" ]; then
    slot="$root/.slots/$BUILD_SLOT"
    web="$slot/web"
fi
port="${ERP_PORT:-8080}"
fcgi_port="${ERP_FCGI_PORT:-9000}"
pg_port="${ERP_PG_PORT:-5432}"
pg_bin=/usr/lib/postgresql/15/bin
export MONO_IOMAP=all

web_run="${slot:-$root}/run"
stop() {
    [ -f "$web_run/nginx.pid" ] && kill "$(cat "$web_run/nginx.pid")" 2>/dev/null || true
    [ -f "$web_run/fcgi.pid" ] && kill "$(cat "$web_run/fcgi.pid")" 2>/dev/null || true
    rm -f "$web_run/nginx.pid" "$web_run/fcgi.pid"
    if [ -z "$slot" ] && [ -d "$run/pgdata" ]; then
        su postgres -c "$pg_bin/pg_ctl -D '$run/pgdata' stop -m fast" >/dev/null 2>&1 || true
    fi
}
if [ "$1" = "stop" ]; then stop; exit 0; fi
[ -n "$slot" ] && [ -f "$web_run/fcgi.pid" ] && stop
[ -z "$slot" ] && stop
mkdir -p "$run" "$web_run"

# PostgreSQL: a cluster of the program's own under run/, on 127.0.0.1 only.
if [ ! -f "$run/pgdata/PG_VERSION" ]; then
    install -d -o postgres -g postgres "$run/pgdata"
    su postgres -c "$pg_bin/initdb -D '$run/pgdata' -A trust -U postgres -E UTF8" >"$run/initdb.log"
fi
chown -R postgres:postgres "$run/pgdata"
su postgres -c "$pg_bin/pg_ctl -D '$run/pgdata' status" >/dev/null 2>&1 || su postgres -c "$pg_bin/pg_ctl -D '$run/pgdata' -l '$run/pgdata/server.log' -o \"-c listen_addresses=127.0.0.1 -p $pg_port -k /tmp\" -w start" >/dev/null
psql -h 127.0.0.1 -p "$pg_port" -U postgres -tAc "select 1 from pg_database where datname='erp'" | grep -q 1 \
    || psql -h 127.0.0.1 -p "$pg_port" -U postgres -qc "create database erp"
if [ -f "$root/db/schema.sql" ]; then
    psql -h 127.0.0.1 -p "$pg_port" -U postgres -d erp -q -v ON_ERROR_STOP=1 -f "$root/db/schema.sql" >/dev/null
fi
export ERP_DB="Host=127.0.0.1;Port=$pg_port;Username=postgres;Database=erp"

# The web application: build it into 008's bin/, then serve it.
if [ "$ERP_NO_BUILD" != "1" ]; then
    dotnet build "$root/Lanmeria.EAP.RWS.UIP/Lanmeria.EAP.RWS.UIP.csproj" -v q -nologo >"$web_run/build.log" 2>&1 || { tail -30 "$web_run/build.log"; exit 1; }
fi
if [ -n "$slot" ]; then
    mkdir -p "$web"
    cp "$root/Lanmeria.EAP.RWS.UIP/Web.config" "$root/Lanmeria.EAP.RWS.UIP/Global.asax" "$root/Lanmeria.EAP.RWS.UIP/navigator.xml" "$web/"
    rm -rf "$slot/Appserver" && cp -r "$root/Appserver" "$slot/Appserver"
    rm -rf "$web/bin" && cp -r "$slot/bin/Lanmeria.EAP.RWS.UIP/Debug" "$web/bin"
fi
nohup fastcgi-mono-server4 /applications=/erp:"$web" /socket=tcp:127.0.0.1:$fcgi_port \
    /logfile="$web_run/fcgi.log" /loglevels=Standard >"$web_run/fcgi.out" 2>&1 &
echo $! >"$web_run/fcgi.pid"

cat >"$web_run/nginx.conf" <<CONF
worker_processes 1;
pid $web_run/nginx.pid;
error_log $web_run/nginx-error.log;
events { worker_connections 64; }
http {
    access_log $web_run/nginx-access.log;
    client_body_temp_path $web_run/nginx-body;
    fastcgi_temp_path $web_run/nginx-fastcgi;
    proxy_temp_path $web_run/nginx-proxy;
    uwsgi_temp_path $web_run/nginx-uwsgi;
    scgi_temp_path $web_run/nginx-scgi;
    server {
        listen 127.0.0.1:$port;
        root $web;
        # The application runs under the virtual directory /erp, as the paths that its code builds
        # (ApplicationPath + "/...") assume; / reaches it too.
        location ~ ^/erp(/.*)?$ {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$1;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$fcgi_port;
        }
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param SCRIPT_NAME /erp\$fastcgi_script_name;
            fastcgi_param REQUEST_URI /erp\$request_uri;
            fastcgi_param DOCUMENT_URI /erp\$document_uri;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$fcgi_port;
        }
    }
}
CONF
nginx -c "$web_run/nginx.conf"

# Ready when the application answers.
for i in $(seq 1 60); do
    code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$port/" || true)
    if [ -n "$code" ] && [ "$code" != "000" ] && [ "$code" != "502" ]; then
        echo "started: http://127.0.0.1:$port/"
        exit 0
    fi
    sleep 1
done
echo "the application did not answer; see $web_run/fcgi.log" >&2
exit 1
