#!/usr/bin/env bash
# Stand-in for the device or centre on the network: a TCP listener on 127.0.0.1 at the port given
# that prints, in hex, what each connection sends as it arrives.
# Usage: bash stubs/network-device.sh PORT
port=${1:?usage: network-device.sh PORT}
exec socat -x -u TCP-LISTEN:"$port",bind=127.0.0.1,reuseaddr,fork OPEN:/dev/null
