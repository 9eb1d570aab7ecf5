#!/bin/bash
# Builds the screen, makes App_Data/ixlelin.db from schema.sql when it is missing, and serves the screen
# through fastcgi-mono-server4 behind nginx at http://127.0.0.1:8080/UID02204A.aspx?ZZLiveBlock=<live block>
set -e
cd "$(dirname "$0")"
WEB="$PWD/src/Ixlelin/Ixlelin.Web"
dotnet build "$WEB/Ixlelin.Web.csproj" -nologo -v q
[ -f "$WEB/App_Data/ixlelin.db" ] || sqlite3 "$WEB/App_Data/ixlelin.db" < "$WEB/App_Data/schema.sql"
trap 'kill $(jobs -p) 2>/dev/null' EXIT
fastcgi-mono-server4 --applications=/:"$WEB" --socket=tcp:127.0.0.1:9000 &
nginx -p "$WEB" -c nginx.conf -g 'daemon off;' &
echo "Serving http://127.0.0.1:8080/UID02204A.aspx?ZZLiveBlock=LB-ADMIN-7F3A9C"
wait
