#!/usr/bin/env bash
# Local servers on 127.0.0.1 for the 015 BrasaTecServer tests (vsftpd, sshd, slapd), a test user and keys.
set -euo pipefail
id brasatest >/dev/null 2>&1 || useradd -m -s /bin/bash brasatest
echo 'brasatest:Brasa-Test-1' | chpasswd
[ -f /etc/ssl/private/vsftpd-test.key ] || openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=127.0.0.1 \
  -keyout /etc/ssl/private/vsftpd-test.key -out /etc/ssl/certs/vsftpd-test.pem 2>/dev/null
cat > /etc/vsftpd-test.conf <<'CONF'
listen=YES
listen_address=127.0.0.1
anonymous_enable=NO
local_enable=YES
write_enable=YES
local_umask=022
pasv_enable=YES
pasv_address=127.0.0.1
pasv_min_port=40000
pasv_max_port=40100
secure_chroot_dir=/var/run/vsftpd/empty
pam_service_name=vsftpd
ssl_enable=YES
rsa_cert_file=/etc/ssl/certs/vsftpd-test.pem
rsa_private_key_file=/etc/ssl/private/vsftpd-test.key
force_local_logins_ssl=NO
force_local_data_ssl=NO
require_ssl_reuse=NO
strict_ssl_read_eof=NO
ssl_ciphers=HIGH
CONF
mkdir -p /var/run/vsftpd/empty /run/sshd
pgrep -x vsftpd >/dev/null || (vsftpd /etc/vsftpd-test.conf &)
pgrep -x sshd >/dev/null || /usr/sbin/sshd -o ListenAddress=127.0.0.1 -o PasswordAuthentication=yes
pgrep -x slapd >/dev/null || slapd -h 'ldap://127.0.0.1:389/' -u openldap -g openldap
sleep 1
ldapadd -c -x -H ldap://127.0.0.1 -D 'cn=admin,dc=example,dc=test' -w adminpw >/dev/null 2>&1 <<'LDIF' || true
dn: ou=people,dc=example,dc=test
objectClass: organizationalUnit
ou: people

dn: uid=jdoe,ou=people,dc=example,dc=test
objectClass: inetOrgPerson
uid: jdoe
cn: Jane Doe
sn: Doe
displayName: Jane Doe
mail: jdoe@example.test
userPassword: Jdoe-Pass-1
LDIF
# an SSH key for brasatest: OpenSSH form, and PuTTY form with a passphrase
mkdir -p /etc/brasatest /home/brasatest/.ssh
[ -f /etc/brasatest/id_ed25519 ] || ssh-keygen -q -t ed25519 -N '' -C brasatest -f /etc/brasatest/id_ed25519
echo 'Key-Pass-1' > /etc/brasatest/ppk-pass
[ -f /etc/brasatest/id_ed25519.ppk ] || puttygen /etc/brasatest/id_ed25519 -O private -o /etc/brasatest/id_ed25519.ppk --new-passphrase /etc/brasatest/ppk-pass
cp /etc/brasatest/id_ed25519.pub /home/brasatest/.ssh/authorized_keys
chown -R brasatest:brasatest /home/brasatest/.ssh && chmod 700 /home/brasatest/.ssh && chmod 600 /home/brasatest/.ssh/authorized_keys
