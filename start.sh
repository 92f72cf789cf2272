#!/usr/bin/env bash
# Starts whatslink on 127.0.0.1: the SQL Server stand-in (stubs/), fastcgi-mono-server4 for src/ and nginx
# in front of it; stops all three when it is stopped. Build first (see README.md).
# Settings: PORT (web, 8080), FASTCGI_PORT (9000), DB_FILE (the stand-in's SQLite file). The database port
# is the one of the connection string in src/Web.config.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
web=$root/src
port=${PORT:-8080}
fastcgi=${FASTCGI_PORT:-9000}
db=${DB_FILE:-$web/App_Data/dbomabdo.db}
sqlport=$(grep -o '127\.0\.0\.1,[0-9]*' "$web/Web.config" | cut -d, -f2)
run=$(mktemp -d)
pids=()
stop() { kill "${pids[@]}" 2>/dev/null || true; wait 2>/dev/null || true; rm -rf "$run"; }
trap stop EXIT
trap 'exit 0' INT TERM
mkdir -p "$web/upload" "$web/uploadFiles" "$web/Report" "$web/DataSent" "$web/DataNotSent"

dotnet "$root/stubs/bin/SqlServerStub.dll" "$sqlport" "$db" "$web/App_Data/schema.sql" &
pids+=($!)
fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:"$fastcgi" /printlog=false &
pids+=($!)
cat > "$run/nginx.conf" <<CONF
daemon off;
worker_processes 1;
pid $run/nginx.pid;
error_log $run/error.log;
events { }
http {
    access_log off;
    client_max_body_size 100m;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    proxy_temp_path $run/proxy;
    uwsgi_temp_path $run/uwsgi;
    scgi_temp_path $run/scgi;
    server {
        listen 127.0.0.1:$port;
        root $web;
        index default.aspx;
        location / {
            fastcgi_split_path_info ^(.+?\.aspx)(/.*)$;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO \$fastcgi_path_info;
            fastcgi_index default.aspx;
            fastcgi_pass 127.0.0.1:$fastcgi;
        }
    }
}
CONF
chmod 755 "$run"
nginx -c "$run/nginx.conf" -p "$run" -g 'user root;' &
pids+=($!)
echo "whatslink: http://127.0.0.1:$port/?user=admin&password=admin"
wait
