#!/usr/bin/env bash
# Starts the host example: PostgreSQL with the schema and the demo rows of stubs/, the archive folder
# of stubs/, and Xvfb where there is no display.
set -e
cd "$(dirname "$0")/.."
eval "$(bash db/pg.sh stubs/demo.sql)"
dotnet build examples -v q -nologo
export EMR_ARCHIVE=$PWD/stubs/archive LANG=zh_CN.UTF-8
if [ -n "$DISPLAY" ]; then exec mono examples/bin/Debug/ELBEREX.OutpatientEMREdit.Host.exe; fi
exec xvfb-run -a mono examples/bin/Debug/ELBEREX.OutpatientEMREdit.Host.exe
