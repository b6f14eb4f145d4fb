#!/bin/bash
# Stand-in of a LAN: two network namespaces joined by a veth pair (10.44.20.1/24 and 10.44.20.2/24,
# no route anywhere else), a hosts file per namespace mapping this machine's host name to that
# namespace's address, one player in each with its own --data folder and input script. Prints both
# outputs, then removes what it made. Needs root.
# usage: stubs/lan/run.sh [SCRIPT_A SCRIPT_B]   (default: stubs/lan/a.txt, stubs/lan/b.txt)
# The players run on their own virtual clocks, so the input scripts meet through lines the player
# skips as comments: "# sync" (both players done with all before it), "# sleep N" (N real seconds),
# "# sockets" (that namespace's sockets on ports 4420-4425 into its output).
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

# Waits until the condition holds; gives up after the time limit.
until_true() {
	local t=0
	until eval "$1"; do sleep 0.1; t=$((t + 1)); [ $t -gt $((limit * 10)) ] && return 1; done
}

# Writes the script's lines to player $2. "# sleep N" pauses the feed. "# sync" sends "wait 0",
# waits until the player has echoed it (all commands before it done, the player idle), then until
# the other player's feed is at the same sync too. "# sockets" adds the TCP sockets of ports
# 4420-4425 in that player's namespace to its output.
feed() {
	local syncs=0 marks=0 out="$work/out$2" other
	while IFS= read -r line || [ -n "$line" ]; do
		case "$line" in
			"# sleep "*) sleep "${line#\# sleep }" ;;
			"# sync")
				syncs=$((syncs + 1)); marks=$((marks + 1))
				printf 'wait 0\n'
				until_true '[ $(grep -c "^> wait 0$" "$out") -ge $marks ]'
				touch "$work/sync$2.$syncs"
				other="$work/sync$((1 - $2)).$syncs"
				until_true '[ -e "$other" ]' ;;
			"wait 0") marks=$((marks + 1)) ;;
			"# sockets"*) { echo "[sockets in ${ns[$2]}]"; ip netns exec "${ns[$2]}" ss -tan | grep -E ':442[0-5]( |$)'; } >> "$out" ;;
		esac
		printf '%s\n' "$line"
	done < "$1"
}

scripts=("$script_a" "$script_b")
feeders=()
for i in 0 1; do
	mkdir -p "$work/data$i"
	mkfifo "$work/in$i"
	: > "$work/out$i"
	DOTNET_CLI_TELEMETRY_OPTOUT=1 timeout "$limit" ip netns exec "${ns[$i]}" \
		dotnet "$dll" --data "$work/data$i" < "$work/in$i" >> "$work/out$i" 2>&1 &
	pids+=($!)
	feed "${scripts[$i]}" $i > "$work/in$i" &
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
	grep -v -e '^ip : ' -e '^> wait 0$' "$work/out$i"
	echo "(left out: the sync marks \"> wait 0\" and $(grep -c '^ip : ' "$work/out$i") scan lines \"ip : ADDRESS\")"
done
