#!/bin/sh
# Stand-in network for the program and its tests: two network namespaces joined by a veth pair,
# a PC side (10.77.0.1/24) and a device side that holds the addresses of the devices in
# DeviceStandIn/devices.txt (all in 10.77.0.0/24) and runs the device stand-in there. Like a real
# PC's adapter, the PC side also holds IPv6 addresses (fd77::1 and a link-local one). The given
# command runs on the PC side, so nothing it sends reaches a real network; both namespaces are
# removed afterwards.
# Usage, as root, once stubs/DeviceStandIn is built: stubs/netns.sh COMMAND [ARGUMENT...]
here=$(cd "$(dirname "$0")" && pwd)
pc=ipsearch-pc
dev=ipsearch-dev

cleanup() {
    for ns in $pc $dev; do
        ip netns pids $ns 2>/dev/null | xargs -r kill 2>/dev/null
        ip netns del $ns 2>/dev/null
    done
    return 0
}
cleanup
trap cleanup EXIT
trap 'exit 1' INT TERM
set -e
for ns in $pc $dev; do
    ip netns add $ns
    ip -n $ns link set lo up
done
ip link add veth-pc netns $pc type veth peer name veth-dev netns $dev
ip -n $pc addr add 10.77.0.1/24 dev veth-pc
ip -n $pc addr add fd77::1/64 dev veth-pc nodad
for address in $(awk -F'|' '!/^#/ && NF >= 4 { print $4 }' "$here/DeviceStandIn/devices.txt"); do
    ip -n $dev addr add "$address/24" dev veth-dev
done
ip -n $pc link set veth-pc up
ip -n $dev link set veth-dev up

ip netns exec $dev mono "$here/DeviceStandIn/bin/Debug/net48/DeviceStandIn.exe" "$here/DeviceStandIn/devices.txt" &
tries=0
until ip netns exec $dev ss -Huln 'sport = :4050' | grep -q .; do
    tries=$((tries + 1))
    [ $tries -lt 100 ] || { echo "netns.sh: the device stand-in did not start" >&2; exit 1; }
    sleep 0.1
done
set +e
ip netns exec $pc "$@"
