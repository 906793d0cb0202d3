#!/usr/bin/env bash
# The one command that builds everything and runs all tests, on a clean checkout.
# Installs what is missing (apt-get, as root), starts the database servers the tests need on
# the loopback address, runs the tests under a virtual display and stops the servers again.
set -euo pipefail
cd "$(dirname "$0")/.."
missing=()
command -v mono >/dev/null 2>&1 || missing+=(mono-complete)
command -v xvfb-run >/dev/null 2>&1 || missing+=(xvfb xauth)
# Mono's SQLite provider and the SQLite library, for the SQL Server stand-in (stubs/SqlServerOnSqlite).
[ -f /usr/lib/mono/4.5/Mono.Data.Sqlite.dll ] || missing+=(libmono-sqlite4.0-cil)
ls /usr/lib/*/libsqlite3.so.0 >/dev/null 2>&1 || missing+=(libsqlite3-0)
if [ ${#missing[@]} -gt 0 ]; then
	apt-get update -qq
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}" >/dev/null
fi
. scripts/postgres.sh
. scripts/firebird.sh
trap 'pg_test_stop; fb_test_stop' EXIT
pg_test_start
fb_test_start
dotnet build BackEnd.sln -nologo -v q
# -noreset: the X server would otherwise reset whenever its last client leaves, and a test process of another
# project connecting during that reset fails to open the display.
xvfb-run -a -s "-screen 0 1280x1024x24 -noreset" dotnet test BackEnd.sln --no-build -nologo
