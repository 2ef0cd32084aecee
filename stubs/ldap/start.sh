#!/bin/sh
# Stand-in for the Active Directory server: loads the sample domain into OpenLDAP's slapd and
# starts it on 127.0.0.1:389, where the wizard's serverless bind looks.
cd "$(dirname "$0")"
if [ -f /tmp/ad-stub/slapd.pid ]; then kill "$(cat /tmp/ad-stub/slapd.pid)" && sleep 1; fi
rm -rf /tmp/ad-stub && mkdir /tmp/ad-stub
slapadd -f slapd.conf -l example.ldif && slapd -f slapd.conf -h ldap://127.0.0.1:389/
