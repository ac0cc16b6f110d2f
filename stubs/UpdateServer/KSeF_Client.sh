#!/bin/sh
# Stand-in for KSeF_Client.exe, served by stubs/UpdateServer (pliki/ksef2027/KSeF_Client.exe):
# started by the program, it notes its start and arguments in KSeF_Client.started beside itself.
echo "start $*" > "$(dirname "$0")/KSeF_Client.started"
