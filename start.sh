#!/bin/bash
# Serves the site on 127.0.0.1:$PORT (default 8080): fastcgi-mono-server4 behind nginx. Ctrl-C stops both.
cd "$(dirname "$0")" || exit 1
PORT=${PORT:-8080}
SITE=$PWD/src/WebTrading
RUN=/tmp/WebTrading
mkdir -p "$SITE/App_Data" "$RUN/Mail"
for DB in ODIN ODINFEED; do
  [ -f "$SITE/App_Data/$DB.db" ] || sqlite3 "$SITE/App_Data/$DB.db" < "$SITE/stubs/$DB.sql" || exit 1
done
cat > "$RUN/nginx-$PORT.conf" <<CONF
daemon off;
pid $RUN/nginx-$PORT.pid;
events {}
http {
  access_log off;
  include /etc/nginx/mime.types;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE;
    location / {
      fastcgi_pass 127.0.0.1:$((PORT + 1));
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$((PORT + 1)) &
MONO=$!
nginx -e stderr -c "$RUN/nginx-$PORT.conf" &
NGINX=$!
trap 'kill $MONO $NGINX 2>/dev/null' EXIT INT TERM
echo "Serving http://127.0.0.1:$PORT/"
wait
