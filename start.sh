#!/bin/bash
# Builds the site and serves it on http://127.0.0.1:8080 with its mail server, until stopped.
cd "$(dirname "$0")"
dotnet build src/WebUI.csproj || exit 1
trap 'kill $pids 2>/dev/null; wait' EXIT
trap exit INT TERM
/usr/bin/python3 -u -m aiosmtpd -n -l 127.0.0.1:25 & pids=$!
fastcgi-mono-server4 --socket=tcp:127.0.0.1:9000 --applications=/:$PWD/src,/recaptcha:$PWD/stubs & pids="$pids $!"
nginx -c "$PWD/nginx.conf" & pids="$pids $!"
wait
