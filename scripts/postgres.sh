# Private PostgreSQL 15 for the PostgreSQL driver tests and for trying DesignerHost. Source it, then:
#   pg_test_start   installs Debian's postgresql-15 when missing (apt-get, as root), makes a cluster in a
#                   temporary folder, starts it on 127.0.0.1 on a free port (as the 'postgres' user when
#                   run as root), creates the test database from tests/PostgreSql.Tests/TestDatabase.sql
#                   and exports PGTEST_HOST, PGTEST_PORT, PGTEST_USER, PGTEST_PASSWORD, PGTEST_DATABASE.
#   pg_test_stop    stops that server and removes its folder.

PG_TEST_BIN=/usr/lib/postgresql/15/bin
PG_TEST_SQL="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)/tests/PostgreSql.Tests/TestDatabase.sql"

# Runs a command as the server's user: 'postgres' when we are root (the server refuses root), else as we are.
_pg_test_as_owner()
{
	if [ "$(id -u)" = 0 ]; then
		runuser -u postgres -- "$@"
	else
		"$@"
	fi
}

pg_test_start()
{
	if [ ! -x "$PG_TEST_BIN/initdb" ]; then
		apt-get update -qq
		DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql-15 >/dev/null
	fi
	if [ "$(id -u)" = 0 ] && ! id postgres >/dev/null 2>&1; then
		useradd --system --user-group --no-create-home --shell /usr/sbin/nologin postgres
	fi
	local port=""
	local candidate
	for candidate in $(shuf -i 20000-60000 -n 50); do
		if ! (exec 3<>"/dev/tcp/127.0.0.1/$candidate") 2>/dev/null; then
			port=$candidate
			break
		fi
	done
	if [ -z "$port" ]; then
		echo "pg_test_start: no free port found" >&2
		return 1
	fi
	PG_TEST_DIR="$(mktemp -d /tmp/pgtest.XXXXXX)"
	chmod 755 "$PG_TEST_DIR"
	export PGTEST_HOST=127.0.0.1 PGTEST_PORT=$port PGTEST_USER=pgtest PGTEST_PASSWORD=pgtest PGTEST_DATABASE=catalogtest
	echo "$PGTEST_PASSWORD" > "$PG_TEST_DIR/pwfile"
	if [ "$(id -u)" = 0 ]; then
		chown -R postgres: "$PG_TEST_DIR"
	fi
	# Password checks on TCP (the tests try a wrong one); the socket in the folder trusts the owner.
	_pg_test_as_owner "$PG_TEST_BIN/initdb" -D "$PG_TEST_DIR/data" -U "$PGTEST_USER" --pwfile="$PG_TEST_DIR/pwfile" \
		--auth-host=scram-sha-256 --auth-local=trust -E UTF8 --locale=C >"$PG_TEST_DIR/initdb.log" 2>&1 \
		|| { cat "$PG_TEST_DIR/initdb.log" >&2; return 1; }
	_pg_test_as_owner "$PG_TEST_BIN/pg_ctl" -D "$PG_TEST_DIR/data" -l "$PG_TEST_DIR/server.log" -w \
		-o "-c listen_addresses=127.0.0.1 -p $port -k $PG_TEST_DIR" start >/dev/null \
		|| { cat "$PG_TEST_DIR/server.log" >&2; return 1; }
	PGPASSWORD="$PGTEST_PASSWORD" "$PG_TEST_BIN/psql" -q -h 127.0.0.1 -p "$port" -U "$PGTEST_USER" -d postgres -v ON_ERROR_STOP=1 \
		-c "CREATE DATABASE $PGTEST_DATABASE" >/dev/null
	PGPASSWORD="$PGTEST_PASSWORD" "$PG_TEST_BIN/psql" -q -h 127.0.0.1 -p "$port" -U "$PGTEST_USER" -d "$PGTEST_DATABASE" -v ON_ERROR_STOP=1 \
		-f "$PG_TEST_SQL" >/dev/null
	echo "PostgreSQL test server on $PGTEST_HOST:$PGTEST_PORT, database $PGTEST_DATABASE, user $PGTEST_USER"
}

pg_test_stop()
{
	if [ -n "${PG_TEST_DIR:-}" ] && [ -d "$PG_TEST_DIR/data" ]; then
		_pg_test_as_owner "$PG_TEST_BIN/pg_ctl" -D "$PG_TEST_DIR/data" -m fast -w stop >/dev/null 2>&1 || true
		rm -rf "$PG_TEST_DIR"
	fi
	PG_TEST_DIR=""
}
