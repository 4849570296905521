#!/bin/bash
# Starts the stand-in server (127.0.0.1:8090), the site in web/ under fastcgi-mono-server4
# (127.0.0.1:9000) and nginx in front of it: http://127.0.0.1:8080/WeChat.ashx
set -e
cd "$(dirname "$0")/.."
dotnet build src
dotnet build stubs/StandIn
mono stubs/StandIn/bin/Debug/net48/StandIn.exe 8090 stubs/seed.json > /tmp/wechatproc-standin.log 2>&1 &
fastcgi-mono-server4 /applications=/:"$PWD/web" /socket=tcp:127.0.0.1:9000 > /tmp/wechatproc-fastcgi.log 2>&1 &
nginx -p "$PWD/" -c "$PWD/run/nginx.conf"
echo "site: http://127.0.0.1:8080/WeChat.ashx (stand-in: http://127.0.0.1:8090/)"
