#!/usr/bin/env bash
# Builds the solution and starts what the program needs on this machine: a PostgreSQL cluster
# with the program's database (db/schema.sql, created anew), the SQL Server stand-in
# (stubs/sqlserver) in front of it, and the outside-service stand-ins (stubs/Servicios).
# What the stand-ins receive lands in out/stubs; PDFs in out/pdf.
set -euo pipefail
cd "$(dirname "$0")/.."
raiz=$(pwd)
pgbin=/usr/lib/postgresql/15/bin
pgdata=/tmp/sendemaildelay-pg
pgport=55432
# Ids of the stand-ins this script started, kept beside the data folder (out/ is deleted below).
pids=/tmp/sendemaildelay-pg.pids

# The services left running must not inherit open descriptors (such as a flock lock).
for fd in /proc/$$/fd/*; do fd=${fd##*/}; [ "$fd" -gt 2 ] && eval "exec $fd>&-" 2>/dev/null || true; done

dotnet build SendEmailDelay.slnx -nologo -v q

if [ -f "$pids" ]; then kill $(cat "$pids") 2>/dev/null || true; rm -f "$pids"; fi
for puerto in 14330 18080 18081 2525; do
  while (echo > /dev/tcp/127.0.0.1/$puerto) 2>/dev/null; do sleep 0.2; done
done
rm -rf out && mkdir -p out/stubs out/pdf
# Prueba PDF (button2) exports to the fixed Windows path "c://archivos//pruebaPDF.pdf"; Mono on Linux
# ignores MONO_IOMAP and takes it as ./c:/archivos/, so "c:" points into out/ (out/archivos).
mkdir -p out/archivos && ln -sfn out "c:"

if [ ! -f "$pgdata/PG_VERSION" ]; then
  mkdir -p "$pgdata" && chown postgres "$pgdata"
  su postgres -c "$pgbin/initdb -D $pgdata -A trust -U postgres" >/dev/null
fi
if ! su postgres -c "$pgbin/pg_ctl -D $pgdata status" >/dev/null 2>&1; then
  su postgres -c "$pgbin/pg_ctl -D $pgdata -o '-p $pgport -k /tmp -c listen_addresses=' -l $pgdata/log -w start" >/dev/null
fi
psql="psql -q -h /tmp -p $pgport -U postgres -v ON_ERROR_STOP=1"
$psql -d postgres -c "DROP DATABASE IF EXISTS sendemaildelay WITH (FORCE)" -c "CREATE DATABASE sendemaildelay"
$psql -d sendemaildelay -f db/schema.sql >/dev/null

nohup /usr/bin/python3 stubs/sqlserver/tds_server.py --port 14330 \
  --dsn "host=/tmp port=$pgport dbname=sendemaildelay user=postgres" > out/tds.log 2>&1 &
echo $! > "$pids"
nohup mono --debug stubs/Servicios/bin/Debug/net48/Servicios.exe --salida out/stubs > out/servicios.log 2>&1 &
echo $! >> "$pids"

for puerto in 14330 18080 18081 2525; do
  for i in $(seq 100); do
    (echo > /dev/tcp/127.0.0.1/$puerto) 2>/dev/null && break
    sleep 0.2
  done
done
echo "Listo: base de datos en 127.0.0.1:14330, servicios en 18080 (REST), 18081 (SOAP), 2525 (SMTP); salida en $raiz/out"
