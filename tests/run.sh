#!/bin/bash
# Starts the site with start.sh and posts to submit.ashx as the contact form does.
cd "$(dirname "$0")/.."
log=$(mktemp)
./start.sh > "$log" 2>&1 & site=$!
trap 'kill $site; wait' EXIT
for i in $(seq 120); do curl -sf -o /dev/null http://127.0.0.1:8080/contact.html && break; sleep 1; done
pass=0 fail=0

check() { # check NAME CONDITION...
    if "${@:2}"; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1"; fi
}
# post NAME PAGE MAILS CURL-ARGS...: the post is sent to PAGE and the mail server has MAILS messages in all.
post() {
    local got=$(curl -s -o /dev/null -w '%{redirect_url}' http://127.0.0.1:8080/submit.ashx "${@:4}")
    check "$1 (sent to $got)" test "${got##*/} $(grep -c 'MESSAGE FOLLOWS' "$log")" = "$2 $3"
}
form=(-d phone=555-0100 -d country=NZ -d email=ann@example.org)

post "good post" thanks.html 1 "${form[@]}" -d name=Ann -d message=Hello -d g-recaptcha-response=t1 -H 'CF-Connecting-IP: 198.51.100.7'
for line in 'To: office@sample-practice.example' 'NAME: Ann' 'EMAIL: ann@example.org' 'MESSAGE: Hello' 'USERS IP: 198.51.100.7'; do
    check "mail holds $line" grep -qx "$line" <(tr -d '\r' < "$log")
done
post "no token" error.html 1 "${form[@]}" -d name=Ann -d message=Hello
post "reused token" error.html 1 "${form[@]}" -d name=Ann -d message=Hello -d g-recaptcha-response=t1
post "blank name" error.html 1 "${form[@]}" -d 'name=+' -d message=Hello -d g-recaptcha-response=t2
post "no message" 'error.html?e=ESM' 1 "${form[@]}" -d name=Ann -d g-recaptcha-response=t3
pkill -f 'aiosmtpd -n'
post "mail server down" 'error.html?e=ESM' 1 "${form[@]}" -d name=Ann -d message=Hello -d g-recaptcha-response=t4

echo "$pass passed, $fail failed"
[ $fail = 0 ]
