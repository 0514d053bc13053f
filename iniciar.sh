#!/usr/bin/env bash
# Inicia el servidor de reemplazo (stubs/EncuestaSrv) en 127.0.0.1:8080 y la app en el teléfono de
# reemplazo (stubs/Telefono), que lee las acciones desde la terminal. Al salir de la app, el servidor se cierra.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Inicio/ALRIREL.Inicio.csproj -v q -nologo >/dev/null
dotnet build stubs/EncuestaSrv/EncuestaSrv.csproj -v q -nologo >/dev/null
SALIDA=$(mktemp)
dotnet stubs/EncuestaSrv/bin/Debug/net10.0/EncuestaSrv.dll >"$SALIDA" &
SERVIDOR=$!
trap 'kill $SERVIDOR 2>/dev/null; rm -f "$SALIDA"' EXIT
# Espera la línea que el servidor escribe al terminar Iniciar(), sin conectarse a él mientras arranca;
# si el servidor termina antes (p. ej. el puerto está tomado), su error ya quedó en la terminal.
until grep -q "encuestasrv escuchando" "$SALIDA"; do kill -0 $SERVIDOR 2>/dev/null || exit 1; sleep 0.2; done
ALRIREL_IP=127.0.0.1 dotnet Inicio/bin/Debug/net10.0/ALRIREL.Inicio.dll
