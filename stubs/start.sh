#!/usr/bin/env bash
# Start command: prepares what a Windows machine with Skype, a Bluetooth dongle and a sound card
# would have, using the stand-ins of this folder, then runs zenvalio under Mono with its arguments
# (so -min passes through). Every setting below can be set beforehand to override it.
set -u
here=$(cd "$(dirname "$0")" && pwd)
exe="$here/../src/bin/Debug/net48/ZenvaLio.exe"
[ -f "$exe" ] || dotnet build "$here/../src" -v q || exit 1

export ZENVALIO_HOME="${ZENVALIO_HOME:-$HOME/zenvalio}"
# Mono builds Application.UserAppDataPath from XDG_CONFIG_HOME; zenvalio keeps its data in the
# folder before the last backslash, so data lives in $ZENVALIO_HOME.
export XDG_CONFIG_HOME="${XDG_CONFIG_HOME:-$ZENVALIO_HOME\\appdata}"
export MONO_IOMAP=all
run="$ZENVALIO_HOME/stand-ins"
mkdir -p "$run/speaker"
export ZENVALIO_SKYPE_ACCOUNT="${ZENVALIO_SKYPE_ACCOUNT:-$here/account.txt}"
export ZENVALIO_HEADSETS="${ZENVALIO_HEADSETS:-Jabra BT250|00:0A:95:9D:68:16;Plantronics Voyager|00:1B:63:84:45:E6}"
export ZENVALIO_BT_AUDIO_DEVICE="${ZENVALIO_BT_AUDIO_DEVICE:-Bluetooth Audio}"
export ZENVALIO_AUDIO_DEVICES="${ZENVALIO_AUDIO_DEVICES:-Sound card;$ZENVALIO_BT_AUDIO_DEVICE}"
export ZENVALIO_BT_FIFO="${ZENVALIO_BT_FIFO:-$run/headset}"
export ZENVALIO_MICROPHONE="${ZENVALIO_MICROPHONE:-$run/microphone.wav}"
export ZENVALIO_SPEAKER_DIR="${ZENVALIO_SPEAKER_DIR:-$run/speaker}"
[ -p "$ZENVALIO_BT_FIFO" ] || mkfifo "$ZENVALIO_BT_FIFO"

# The registry keys of a Windows machine with Skype, in Mono's registry.
mono_reg="$HOME/.mono/registry"
mkdir -p "$mono_reg/CurrentUser/software/skype/phone" "$mono_reg/LocalMachine/software/microsoft/windows/currentversion/run"

pids=()
if ! (exec 3<>/dev/tcp/127.0.0.1/8731) 2>/dev/null; then
	python3 "$here/licence_service.py" 8731 2>>"$run/licence_service.log" &
	pids+=($!)
fi
if [ -z "${DISPLAY:-}" ]; then
	for n in $(seq 90 99); do [ -e "/tmp/.X11-unix/X$n" ] || break; done
	Xvfb ":$n" -screen 0 1024x768x24 -nolisten tcp >/dev/null 2>&1 &
	pids+=($!)
	export DISPLAY=":$n"
	sleep 1
fi
trap '[ ${#pids[@]} -gt 0 ] && kill "${pids[@]}" 2>/dev/null' EXIT
mono "$exe" "$@"
