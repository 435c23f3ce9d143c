#!/usr/bin/env bash
# Stand-in for IIS serving the DA web service: nginx (Debian nginx-light) in front of Mono's ASP.NET
# FastCGI server (Debian mono-fastcgi-server4), at http://localhost:PORT/DAWebService/DAWebService.asmx.
#
#   stubs/iis/iis.sh start|stop
#
#   PORT     the port nginx listens on, on 127.0.0.1 (80 by default)
#   RUN_DIR  the run folder (run/ at the repo root by default): the service works in it, and the Windows path
#            stand-in (stubs/winpaths, loaded with LD_PRELOAD) makes the code's Windows paths folders there
#            (C:\Inetpub\...\ArcHoundStore.mdb is RUN_DIR/C:/Inetpub/.../ArcHoundStore.mdb, \\MACHINE\share\...
#            is RUN_DIR/MACHINE/share/...). The site goes to RUN_DIR/DAWebService, nginx's and the FastCGI
#            server's files to RUN_DIR/iis.
#   MONO_REGISTRY_PATH is handed on to the service as the caller sets it (the registry it shares).
#
# start builds what is missing or older than its sources (the path stand-in too) and, when the run folder
# has no database, copies ArcHoundStore-Template.mdb there (made by the library example when the run folder has none)
# and into the web service's installation folder (where the console installer copies it from), and
# seeds the IIS metabase stand-in (IIS_METABASE, or RUN_DIR/IISMetabase.xml) with PORT when it has none.
set -euo pipefail
top=$(cd "$(dirname "$0")/../.." && pwd)
PORT=${PORT:-80}
RUN_DIR=${RUN_DIR:-$top/run}
mkdir -p "$RUN_DIR/iis"
RUN_DIR=$(cd "$RUN_DIR" && pwd)
iis=$RUN_DIR/iis
site=$RUN_DIR/DAWebService
dll=$top/DAWebService/bin/Debug/net48/DAWebService.dll
example=$top/example/bin/Debug/net48/Example.exe
winpaths=$top/stubs/winpaths/winpaths.so
db=C:/Inetpub/wwwroot/DAWebService/App_Data/ArcHoundStore.mdb
template=ArcHoundStore-Template.mdb
websvc='Windows Home Server/Digital ArcHound/WebService/'  # the web service's installation folder (empty Program Files)

stale() {  # $1 = built file, then the source folders
    local out=$1; shift
    [ ! -f "$out" ] || [ -n "$(find "$@" \( -name '*.cs' -o -name '*.csproj' -o -name '*.c' \) -newer "$out" -print -quit)" ]
}

stopped() {  # $1 = pid file; waits until that process is gone
    local pid
    [ -f "$1" ] || return 0
    pid=$(cat "$1")
    kill "$pid" 2>/dev/null || true
    for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
    rm -f "$1"
}

start() {
    if stale "$winpaths" "$top/stubs/winpaths"; then
        gcc -shared -fPIC -o "$winpaths" "$top/stubs/winpaths/winpaths.c" -ldl
    fi
    if stale "$dll" "$top/DAWebService" "$top/stubs/Jet" || stale "$example" "$top/example"; then
        dotnet build "$top/example/Example.csproj" -nologo -v q -clp:ErrorsOnly
    fi

    mkdir -p "$site/bin"
    cp "$top/DAWebService/site/DAWebService.asmx" "$top/DAWebService/site/Web.config" "$site/"
    cp "$(dirname "$dll")"/*.dll "$site/bin/"

    if [ ! -f "$RUN_DIR/$db" ]; then
        if [ ! -f "$RUN_DIR/$template" ]; then
            tmp=$(mktemp -d)
            (cd "$tmp" && MONO_REGISTRY_PATH="$tmp/registry" LD_PRELOAD=$winpaths mono "$example" >/dev/null)
            cp "$tmp/$template" "$RUN_DIR/"
            rm -rf "$tmp"
        fi
        mkdir -p "$RUN_DIR/$(dirname "$db")" "$RUN_DIR/$websvc"
        cp "$RUN_DIR/$template" "$RUN_DIR/$db"
        cp "$RUN_DIR/$template" "$RUN_DIR/$websvc$template"
    fi

    metabase=${IIS_METABASE:-$RUN_DIR/IISMetabase.xml}
    [ -f "$metabase" ] || sed "s/@PORT@/$PORT/g" "$top/stubs/DirectoryServices/metabase.xml" > "$metabase"

    sed -e "s|@PORT@|$PORT|g" -e "s|@RUN_DIR@|$RUN_DIR|g" -e "s|@USER@|$(id -un)|g" \
        "$top/stubs/iis/nginx.conf" > "$iis/nginx.conf"

    rm -f "$iis/fastcgi.socket"
    cd "$RUN_DIR"
    LD_PRELOAD=$winpaths nohup fastcgi-mono-server4 --applications="/DAWebService:$site" --socket="unix:$iis/fastcgi.socket" \
        > "$iis/fastcgi.log" 2>&1 < /dev/null &
    echo $! > "$iis/fastcgi.pid"
    for _ in $(seq 100); do [ -S "$iis/fastcgi.socket" ] && break; sleep 0.2; done

    nginx -p "$iis" -c "$iis/nginx.conf" -e "$iis/nginx-error.log"
    echo "http://localhost:$PORT/DAWebService/DAWebService.asmx (run folder $RUN_DIR)"
}

stop() {
    stopped "$iis/nginx.pid"
    stopped "$iis/fastcgi.pid"
    rm -f "$iis/fastcgi.socket"
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
