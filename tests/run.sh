#!/bin/bash
# Checks each job of the site as start.sh serves it, with curl, on fresh databases holding the test's own rows.
cd "$(dirname "$0")/.." || exit 2
export PORT=${TEST_PORT:-8390}
SITE=src/WebTrading
PAGE=http://127.0.0.1:$PORT/ConsolidatedNetPosition.aspx
MAIL=/tmp/WebTrading/Mail
JARS=$(mktemp -d)
PHONE="Mozilla/5.0 (iPhone; CPU iPhone OS 17_0 like Mac OS X) Mobile/15E148"
TABLET="Mozilla/5.0 (iPad; CPU OS 17_0 like Mac OS X) Mobile/15E148"
passed=0; failed=0

# U1/G1 holds ALPHA and BETA, sells some BETA, only buys GAMMA (no feed price); other users' and groups' rows must not show.
mkdir -p $SITE/App_Data
rm -f $SITE/App_Data/ODIN.db $SITE/App_Data/ODINFEED.db
sqlite3 $SITE/App_Data/ODIN.db ".read $SITE/stubs/ODIN.sql" "DELETE FROM Holding; DELETE FROM Trade;
  INSERT INTO Holding VALUES ('U1','G1',1,100,'IN001','ALPHA',10,5), ('U1','G1',1,200,'IN002','BETA',20,0),
    ('U2','G1',1,100,'IN001','ALPHA',99,0), ('U1','G2',1,400,'IN004','OTHERGROUP',50,0);
  INSERT INTO Trade VALUES ('U1','G1',1,200,'IN002','BETA',2,4), ('U1','G1',1,300,'IN003','GAMMA',1,7), ('U2','G1',1,200,'IN002','BETA',1,9);"
sqlite3 $SITE/App_Data/ODINFEED.db ".read $SITE/stubs/ODINFEED.sql" "DELETE FROM Feed; INSERT INTO Feed VALUES (1,100,12.5), (1,200,3);"
REPORT="ISIN|Scrip Name|LTP|Free/Settled Holding|Obligation Holding|Today's Buying|Today's Selling|Net Available|Current Value|
IN001|ALPHA|12.5|10|5|0|0|15|187.5|
IN002|BETA|3|20|0|0|4|16|48|
IN003|GAMMA|0|0|0|7|0|7|0|
&nbsp;|&nbsp;|&nbsp;|30|5|7|4|38|235.5|"

setsid bash start.sh > "$JARS/server.log" 2>&1 &
SERVER=$!
trap 'kill -- -$SERVER; rm -rf "$JARS" $SITE/App_Data/ODIN.db $SITE/App_Data/ODINFEED.db' EXIT
for i in $(seq 120); do curl -sf -o /dev/null "http://127.0.0.1:$PORT/stubs/Login.aspx" && break; sleep 1; done

signin() { curl -s -c "$JARS/$1" -o /dev/null "http://127.0.0.1:$PORT/stubs/Login.aspx?$2"; }
get() { curl -s -b "$JARS/$1" -c "$JARS/$1" "${@:2}"; }
# Posts the page at $2 back with its own view state and the fields that follow.
postback() {
  local page; page=$(get "$1" "$2")
  get "$1" -D - "$2" "${@:3}" --data-urlencode "__VIEWSTATE=$(hidden __VIEWSTATE)" --data-urlencode "__EVENTVALIDATION=$(hidden __EVENTVALIDATION)"
}
hidden() { sed -n "s/.*id=\"$1\" value=\"\([^\"]*\)\".*/\1/p" <<<"$page"; }
# The report grid as text: a line a row, each cell ended by "|".
grid() { sed -n '/<table/,/<\/table>/p' | tr -d '\r\n\t' | sed 's#</tr>#\n#g' | sed -E 's#</t[dh]>#|#g; s#<[^>]*>##g' | grep '|'; }
key() { printf '%s' "$1$2$(date +%Y%m%d)$(sed -n 's/.*key="SessionKey" value="\([^"]*\)".*/\1/p' $SITE/web.config)" | md5sum | cut -d' ' -f1; }
check() { if "${@:2}"; then passed=$((passed + 1)); echo "ok   $1"; else failed=$((failed + 1)); echo "FAIL $1"; fi; }
refused() { grep -q 'Key passed is incorrect or blank' <<<"$1" && grep -q 'disabled="disabled"' <<<"$1" && ! grep -q '<table' <<<"$1"; }

view_report() { signin web "UserID=U1&GroupId=G1&DealerCode=D1&GroupCode=GC1" && [ "$(get web "$PAGE" | grid)" = "$REPORT" ]; }
refresh() {
  sqlite3 $SITE/App_Data/ODIN.db "INSERT INTO Trade VALUES ('U1','G1',1,100,'IN001','ALPHA',1,3)"
  local out; out=$(postback web "$PAGE" -d btnRefresh=Refresh | grid)
  sqlite3 $SITE/App_Data/ODIN.db "DELETE FROM Trade WHERE nQuantity = 3"
  grep -qx 'IN001|ALPHA|12.5|10|5|3|0|18|225|' <<<"$out" && grep -qx '&nbsp;|&nbsp;|&nbsp;|30|5|10|4|41|273|' <<<"$out"
}
export_excel() {
  local out; out=$(postback web "$PAGE" -d 'FTReportGridUC2$imgExport.x=1' -d 'FTReportGridUC2$imgExport.y=1')
  grep -q '^Content-Type: application/vnd.ms-excel' <<<"$out" && grep -q '^Content-Disposition: attachment; filename=ConsolidatedNetPosition.xls' <<<"$out" &&
    grep -q 'border-width:1px' <<<"$out" && ! grep -q 'class="grid"\|<form' <<<"$out" && [ "$(grid <<<"$out")" = "${REPORT//\'/}" ]
}
email_report() {
  rm -f $MAIL/*.eml
  postback web "$PAGE" -d 'FTReportGridUC2$txtEmail=dealer@example.com' -d 'FTReportGridUC2$btnEmail=E-mail' > /dev/null
  local mail; mail=$(cat $MAIL/*.eml)
  grep -q '^To: dealer@example.com' <<<"$mail" && grep -q '^Subject: Consolidated Net Position' <<<"$mail" && [ "$(grid <<<"$mail")" = "$REPORT" ]
}
terminal_link() {
  local link="$PAGE?UserId=U1&GroupId=G1&DealerCode=D1&GroupCode=GC1" page out
  page=$(get terminal "$link&Key=$(key U1 G1)")
  [ "$(grid <<<"$page")" = "$REPORT" ] && refused "$(get wrongkey "$link&Key=$(key U1 G2)")" && refused "$(get blankkey "$link")" || return 1
  # A refresh posted back to the link with another user's id in it must be refused, and show no rows.
  out=$(get terminal "${link/U1/U2}&Key=$(key U1 G1)" -d btnRefresh=Refresh \
    --data-urlencode "__VIEWSTATE=$(hidden __VIEWSTATE)" --data-urlencode "__EVENTVALIDATION=$(hidden __EVENTVALIDATION)")
  grep -q 'Key passed is incorrect or blank' <<<"$out" && [ -z "$(grid <<<"$out")" ]
}
diet_product() {
  signin diet "UserID=U1&GroupId=G1&Product=DIET&SessionID=$(key U1 G1)" && [ "$(get diet "$PAGE?Product=DIET" | grid)" = "$REPORT" ] &&
    signin dietwrong "UserID=U1&GroupId=G1&Product=DIET&SessionID=$(key U2 G1)" && refused "$(get dietwrong "$PAGE?Product=DIET")"
}
phone() {
  local out; out=$(get web -A "$PHONE" "$PAGE")
  grep -q '<a href="/ConsolidatedNetPosition.aspx">Consolidated Net Position</a>' <<<"$out" && [ "$(grid <<<"$out")" = "$REPORT" ]
}
tablet() { get web -A "$TABLET" "$PAGE" | grep -A1 '<tr class="bc5 tc3 bd h25 taL">' | grep -o 'style="color:yellow;">[0-9.]*<' | tr '\n' ' ' | grep -qx '\(style="color:yellow;">[0-9.]*< \)\{6\}'; }
error_log() {
  local before; before=$(cat $SITE/App_Data/ErrorLog.txt 2>/dev/null | wc -l)
  get nobody "$PAGE" > /dev/null
  tail -n +$((before + 1)) $SITE/App_Data/ErrorLog.txt | grep -q 'ConsolidatedNetPosition.aspx | Page_Load | '
}

check "view the report as a signed-in web user" view_report
check "refresh shows a new trade" refresh
check "export to Excel" export_excel
check "e-mail the report" email_report
check "open from the terminal's link: right, wrong and blank key" terminal_link
check "open as the DIET product: right and wrong SessionID" diet_product
check "open on a phone: Reports menu and report" phone
check "open on a tablet: footer classes, yellow totals" tablet
check "errors are logged" error_log
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
