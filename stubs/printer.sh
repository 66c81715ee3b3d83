#!/usr/bin/env bash
# Stand-in for the printer: a CUPS queue named PDF on Debian's cups-pdf driver, which
# writes every job it is sent as a PDF file into $PDF_OUT (the folder the README names).
set -euo pipefail
PDF_OUT=/var/spool/cups-pdf/out
mkdir -p "$PDF_OUT"
sed -i "s|^#\?Out .*|Out $PDF_OUT|" /etc/cups/cups-pdf.conf
pgrep -x cupsd >/dev/null || cupsd
for _ in $(seq 50); do lpstat -r 2>/dev/null | grep -qx "scheduler is running" && break; sleep 0.2; done
lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpstat -p PDF
