#!/bin/bash
# Recomputes src/Staged.props (the staged build's one list of src/ files left out, with reasons).
# With an argument, writes every error of the whole of src/ to that file instead (build/stage.sh /tmp/errors.txt).
set -e
cd "$(dirname "$0")/.."
dotnet restore src/Game.csproj -v q >/dev/null
dotnet msbuild src/Game.csproj -nologo -v:q -t:ResolveReferences -getItem:ReferencePath \
  | python3 -c 'import json,sys; print("\n".join(i["FullPath"] for i in json.load(sys.stdin)["Items"]["ReferencePath"]))' > /tmp/stage-refs.txt
dotnet run --project build/Stage -c Release -- . /tmp/stage-refs.txt "$@"
