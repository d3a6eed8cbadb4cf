#!/usr/bin/env bash
# Stand-in for the device on a serial line: socat makes a pseudo-terminal and links the program's
# end under a name that the port list offers (default /dev/ttyUSB9); the far end prints, in hex,
# every byte it receives as it arrives. The program closes the port after each write, which ends
# socat, so the line is made again each time.
# Usage: bash stubs/serial-device.sh [/dev/ttyUSB9]
link=${1:-/dev/ttyUSB9}
trap 'exit 0' INT TERM
while true; do
    socat -x -u PTY,link="$link",raw,echo=0 OPEN:/dev/null
done
