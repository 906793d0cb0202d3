# Firebird 3.0 server and test database for the Firebird driver tests and for trying DesignerHost. Source it, then:
#   fb_test_start   installs Debian's firebird3.0-server when missing (apt-get, as root; the SYSDBA password is
#                   preseeded, so nothing asks), starts the server on the loopback address (it does not start by
#                   itself after the install), creates a test database in a temporary folder from
#                   tests/Firebird.Tests/TestDatabase.sql with isql-fb and exports FBTEST_HOST, FBTEST_PORT,
#                   FBTEST_USER, FBTEST_PASSWORD and FBTEST_DATABASE (the database file).
#   fb_test_stop    drops the test database, removes its folder and stops the server if fb_test_start started it.

FB_TEST_SQL="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)/tests/Firebird.Tests/TestDatabase.sql"
FB_TEST_INIT=/etc/init.d/firebird3.0
FB_TEST_PASSWORD_FILE=/etc/firebird/3.0/SYSDBA.password

# True when something accepts connections on 127.0.0.1:3050.
_fb_test_listening()
{
	(exec 3<>/dev/tcp/127.0.0.1/3050) 2>/dev/null
}

fb_test_start()
{
	if [ ! -x /usr/sbin/fbguard ] || ! command -v isql-fb >/dev/null 2>&1; then
		echo "firebird3.0-server shared/firebird/sysdba_password/first_install password masterkey" | debconf-set-selections
		apt-get update -qq
		DEBIAN_FRONTEND=noninteractive apt-get install -y -qq firebird3.0-server firebird3.0-utils </dev/null >/dev/null
	fi
	FB_TEST_STARTED_SERVER=""
	if ! _fb_test_listening; then
		"$FB_TEST_INIT" start >/dev/null
		FB_TEST_STARTED_SERVER=1
		local i
		for i in $(seq 1 30); do
			_fb_test_listening && break
			sleep 1
		done
		if ! _fb_test_listening; then
			echo "fb_test_start: the Firebird server did not start" >&2
			return 1
		fi
	fi
	# The package keeps the SYSDBA password it set (preseeded or random) in this file, as ISC_PASSWORD="...".
	local password
	password="$(sed -n 's/^ISC_PASSWORD="\{0,1\}\([^"]*\)"\{0,1\}$/\1/p' "$FB_TEST_PASSWORD_FILE")"
	FB_TEST_DIR="$(mktemp -d /tmp/fbtest.XXXXXX)"
	# The server (user firebird) creates and opens the file.
	chmod 755 "$FB_TEST_DIR"
	chown firebird: "$FB_TEST_DIR"
	export FBTEST_HOST=127.0.0.1 FBTEST_PORT=3050 FBTEST_USER=SYSDBA FBTEST_PASSWORD="$password" FBTEST_DATABASE="$FB_TEST_DIR/catalogtest.fdb"
	echo "CREATE DATABASE '$FBTEST_HOST/$FBTEST_PORT:$FBTEST_DATABASE' USER '$FBTEST_USER' PASSWORD '$FBTEST_PASSWORD' DEFAULT CHARACTER SET UTF8;" \
		| isql-fb -q -bail >/dev/null || return 1
	isql-fb -q -bail -u "$FBTEST_USER" -p "$FBTEST_PASSWORD" -i "$FB_TEST_SQL" "$FBTEST_HOST/$FBTEST_PORT:$FBTEST_DATABASE" >/dev/null || return 1
	echo "Firebird test server on $FBTEST_HOST:$FBTEST_PORT, database $FBTEST_DATABASE, user $FBTEST_USER"
}

fb_test_stop()
{
	if [ -n "${FB_TEST_DIR:-}" ] && [ -d "$FB_TEST_DIR" ]; then
		echo "DROP DATABASE;" | isql-fb -q -u "$FBTEST_USER" -p "$FBTEST_PASSWORD" "$FBTEST_HOST/$FBTEST_PORT:$FBTEST_DATABASE" >/dev/null 2>&1 || true
		rm -rf "$FB_TEST_DIR"
	fi
	if [ -n "${FB_TEST_STARTED_SERVER:-}" ]; then
		"$FB_TEST_INIT" stop >/dev/null 2>&1 || true
	fi
	FB_TEST_DIR=""
	FB_TEST_STARTED_SERVER=""
}
