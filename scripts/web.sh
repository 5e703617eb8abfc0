#!/usr/bin/env bash
# Serves both web apps on loopback: nginx in front of fastcgi-mono-server4.
#   Web API (001)               http://127.0.0.1:8080/  (fastcgi 127.0.0.1:9001)
#   Partner SOAP service (004)  http://127.0.0.1:8081/RecargaParceiro.asmx  (fastcgi 127.0.0.1:9002)
# The apps run with .run/ as their working directory, so relative folders in Web.config land there.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
run="$root/.run"
mkdir -p "$run/nginx"
export LANG=pt_BR.UTF-8 MONO_IOMAP=all

answers() { curl -s -o /dev/null --max-time 2 "$1"; }

start_app() { # port dir name
  if ! (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null; then
    (cd "$run" && nohup fastcgi-mono-server4 /applications=/:"$2" /socket=tcp:127.0.0.1:$1 \
      /logfile="$run/$3-fastcgi.log" /loglevels=Error >"$run/$3.log" 2>&1 &)
  fi
}
start_app 9001 "$root/001_ObroLorApiControllers" api
start_app 9002 "$root/004_ObroLorParceiro" parceiro

cat > "$run/nginx/nginx.conf" <<CONF
worker_processes 2;
pid $run/nginx/nginx.pid;
error_log $run/nginx/error.log;
events { worker_connections 256; }
http {
  access_log $run/nginx/access.log;
  client_body_temp_path $run/nginx/body;
  fastcgi_temp_path $run/nginx/fastcgi;
  proxy_temp_path $run/nginx/proxy;
  uwsgi_temp_path $run/nginx/uwsgi;
  scgi_temp_path $run/nginx/scgi;
  fastcgi_read_timeout 300;
  server {
    listen 127.0.0.1:8080;
    root $root/001_ObroLorApiControllers;
    location / { fastcgi_pass 127.0.0.1:9001; include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; fastcgi_param PATH_INFO ""; }
  }
  server {
    listen 127.0.0.1:8081;
    root $root/004_ObroLorParceiro;
    location / { fastcgi_pass 127.0.0.1:9002; include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; fastcgi_param PATH_INFO ""; }
  }
}
CONF
if [ -f "$run/nginx/nginx.pid" ] && kill -0 "$(cat "$run/nginx/nginx.pid")" 2>/dev/null; then
  nginx -c "$run/nginx/nginx.conf" -s reload
else
  nginx -c "$run/nginx/nginx.conf"
fi

# The first request compiles each app; wait until both answer.
for i in $(seq 1 90); do
  if answers http://127.0.0.1:8081/RecargaParceiro.asmx && answers http://127.0.0.1:8080/api/TermoUso/Get; then break; fi
  sleep 2
done
echo "API:              http://127.0.0.1:8080/"
echo "Partner service:  http://127.0.0.1:8081/RecargaParceiro.asmx"
