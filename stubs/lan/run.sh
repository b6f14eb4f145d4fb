#!/bin/bash
# Stand-in of a LAN: two network namespaces joined by a veth pair (10.44.20.1/24 and 10.44.20.2/24,
# no route anywhere else), a hosts file per namespace mapping this machine's host name to that
# namespace's address, one player in each with its own --data folder and input script. Prints both
# outputs, then removes what it made. Needs root.
# usage: stubs/lan/run.sh [SCRIPT_A SCRIPT_B]   (default: stubs/lan/a.txt, stubs/lan/b.txt)
# In the input scripts a line "# sleep N" pauses the feed for N real seconds (the player skips it as
# a comment): the players run on their own virtual clocks, so the scripts meet in real time.
set -u
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$here/../.." && pwd)
script_a=$(realpath "${1:-$here/a.txt}")
script_b=$(realpath "${2:-$here/b.txt}")
limit=${LAN_TIMEOUT:-300}
[ "$(id -u)" = 0 ] || { echo "run as root (ip netns)" >&2; exit 1; }
if ! command -v ip >/dev/null; then
	apt-get update -qq && apt-get install -y -qq iproute2 >/dev/null || exit 1
fi

dotnet build "$root/stubs/UnityPlayer" -v q -nologo >/dev/null || { echo "build failed" >&2; exit 1; }
dll=$(dotnet msbuild "$root/stubs/UnityPlayer" -getProperty:TargetPath | tail -1)

tag=lan$$
ns=("$tag-a" "$tag-b")
ips=(10.44.20.1 10.44.20.2)
work=$(mktemp -d)
made_netns_dir=0
[ -d /etc/netns ] || made_netns_dir=1
pids=()

cleanup() {
	for p in "${pids[@]}"; do kill "$p" 2>/dev/null; done
	wait 2>/dev/null
	for n in "${ns[@]}"; do
		ip netns del "$n" 2>/dev/null
		rm -rf "/etc/netns/$n"
	done
	[ $made_netns_dir = 1 ] && rmdir /etc/netns 2>/dev/null
	rm -rf "$work"
}
trap cleanup EXIT
trap 'exit 130' INT TERM

for i in 0 1; do
	ip netns add "${ns[$i]}" || exit 1
	mkdir -p "/etc/netns/${ns[$i]}"
	printf '127.0.0.1 localhost\n%s %s\n' "${ips[$i]}" "$(hostname)" > "/etc/netns/${ns[$i]}/hosts"
done
ip link add "$tag-va" netns "${ns[0]}" type veth peer name "$tag-vb" netns "${ns[1]}" || exit 1
for i in 0 1; do
	dev=$([ $i = 0 ] && echo "$tag-va" || echo "$tag-vb")
	ip -n "${ns[$i]}" addr add "${ips[$i]}/24" dev "$dev"
	ip -n "${ns[$i]}" link set "$dev" up
	ip -n "${ns[$i]}" link set lo up
done

# Writes the script's lines to the player, pausing at "# sleep N".
feed() {
	while IFS= read -r line || [ -n "$line" ]; do
		case "$line" in
			"# sleep "*) sleep "${line#\# sleep }" ;;
		esac
		printf '%s\n' "$line"
	done < "$1"
}

scripts=("$script_a" "$script_b")
feeders=()
for i in 0 1; do
	mkdir -p "$work/data$i"
	mkfifo "$work/in$i"
	DOTNET_CLI_TELEMETRY_OPTOUT=1 timeout "$limit" ip netns exec "${ns[$i]}" \
		dotnet "$dll" --data "$work/data$i" < "$work/in$i" > "$work/out$i" 2>&1 &
	pids+=($!)
	feed "${scripts[$i]}" > "$work/in$i" &
	feeders+=($!)
done
wait "${feeders[@]}"
# A player still running some seconds after its script ended is stopped (its network threads may
# keep it alive).
for i in 0 1; do
	for t in $(seq 20); do kill -0 "${pids[$i]}" 2>/dev/null || break; sleep 0.5; done
	if kill -0 "${pids[$i]}" 2>/dev/null; then
		kill "${pids[$i]}"
		echo "(still running 10 s after its script ended: stopped)" >> "$work/out$i"
	fi
	wait "${pids[$i]}" 2>/dev/null
done
pids=()

for i in 0 1; do
	echo "===== player $((i + 1)) (${ns[$i]}, ${ips[$i]}, $(basename "${scripts[$i]}")) ====="
	grep -v '^ip : ' "$work/out$i"
done
