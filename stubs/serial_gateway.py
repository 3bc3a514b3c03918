#!/usr/bin/env python3
"""Stand-in for a serial command gateway, to run and test the program without the device.

It makes a pseudo-terminal pair and links the program's end as /dev/ttyUSB<n> (the first free n), so
that the program's Port Number list shows it; its first output line is that name. Every line the
program writes is printed, and each is answered with "200 Ok", setPower(<n>) also with "@PWR,<n>".
What is typed into it goes to the program as the gateway's own output, each line ended with CR LF
("100 Ready", "@S88,0102", ...). Ctrl+C or the end of its input stops it and removes the link.

Mono's SerialPort.Open sets DTR and RTS with ioctls that a pty refuses: start the program with
LD_PRELOAD=<this folder>/modemctl.so, which this script builds from modemctl.c with gcc.
With --build it only builds that library.
"""
import os
import re
import select
import subprocess
import sys
import time
import tty

HERE = os.path.dirname(os.path.abspath(__file__))
LIBRARY = os.path.join(HERE, "modemctl.so")


def build():
    source = os.path.join(HERE, "modemctl.c")
    if not os.path.exists(LIBRARY) or os.path.getmtime(LIBRARY) < os.path.getmtime(source):
        subprocess.run(["gcc", "-shared", "-fPIC", "-o", LIBRARY, source, "-ldl"], check=True)


def serve(master):
    received = b""
    while True:
        ready = select.select([master, sys.stdin], [], [])[0]
        if sys.stdin in ready:
            typed = os.read(sys.stdin.fileno(), 1024)
            if not typed:
                return
            os.write(master, typed.replace(b"\n", b"\r\n"))
        if master in ready:
            try:
                received += os.read(master, 1024)
            except OSError:
                # The program has closed the port; a command it left without a line end is not run.
                received = b""
                time.sleep(0.1)
                continue
            while b"\n" in received:
                line, received = received.split(b"\n", 1)
                line = line.rstrip(b"\r").decode(errors="replace")
                print(line, flush=True)
                answer = "200 Ok\r\n"
                power = re.search(r"setPower\((\d+)\)", line)
                if power:
                    answer += "@PWR," + power.group(1) + "\r\n"
                os.write(master, answer.encode())


def main():
    build()
    if sys.argv[1:] == ["--build"]:
        return
    master, slave = os.openpty()
    tty.setraw(slave)
    number = 0
    while os.path.lexists("/dev/ttyUSB%d" % number):
        number += 1
    link = "/dev/ttyUSB%d" % number
    os.symlink(os.ttyname(slave), link)
    os.close(slave)
    print(link, flush=True)
    try:
        serve(master)
    except KeyboardInterrupt:
        pass
    finally:
        os.remove(link)


main()
