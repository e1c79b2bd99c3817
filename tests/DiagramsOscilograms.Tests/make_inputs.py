#!/usr/bin/env python3
"""Writes small inputs for manual runs of DiagramsOscilograms (same formats as Inputs.cs):
svstream1 (SV stream), contsin (GOOSE contacts), events.xml (XML contacts), banks.xml,
osc.cfg/osc.dat (COMTRADE pair). Usage: make_inputs.py DIR"""
import math, os, struct, sys

d = sys.argv[1] if len(sys.argv) > 1 else "."
os.makedirs(d, exist_ok=True)

b = struct.pack('<hQQQQ', 80, 100, 0, 101, 0) + bytes(6) + struct.pack('<h', 4) + b'sv01' + struct.pack('<ii', 0, 1)
b += bytes(100 - len(b))
for n in range(200):
    b += struct.pack('<iII', n, 100, n * 250000)
    for ch in range(8):
        b += struct.pack('>i', int(1000 * math.sin(2 * math.pi * 50 * n * 0.00025 - ch * 2 * math.pi / 3)))
open(os.path.join(d, 'svstream1'), 'wb').write(b)

c = b''
for n, mask in enumerate([0, 1, 3, 2]):
    c += b' t' + struct.pack('<QQ', 100, n * 10000000) + b' m' + struct.pack('<Q', mask) + bytes(8)
open(os.path.join(d, 'contsin'), 'wb').write(c)

open(os.path.join(d, 'events.xml'), 'w').write(
    '<Root><Events InContactsCount="3" OutContactsCount="2">'
    '<Event Type="0" Time="0" Status="0"/><Event Type="0" Time="0.01" Status="5"/>'
    '<Event Type="1" Time="0.02" Status="2"/><Event Type="0" Time="0.03" Status="1"/></Events></Root>')

outs = ''.join('<Output Name="%s" Phase="%d" Type="I"><Data Amp="%s" Angle="%d" Freq="50"/><Harmonics/></Output>'
               % (n, i, '{amp}', i * 120) for i, n in enumerate(['Ia', 'Ib', 'Ic']))
open(os.path.join(d, 'banks.xml'), 'w').write(
    '<Root><Banks><Bank Enabled="true" Time="0,1"><Analog><Outputs>' + outs.format(amp=1) +
    '</Outputs></Analog></Bank><Bank Enabled="true" Time="0,1"><Analog><Outputs>' + outs.format(amp=2) +
    '</Outputs></Analog></Bank></Banks></Root>')

open(os.path.join(d, 'osc.cfg'), 'w').write(
    'test,1,1999\n2,1A,1D\n1,Ia,A,,A,0.001,0,0,-32767,32767,1,1,S\n1,K1,,,0\n50\n1\n4000,80\n'
    '01/01/2000,00:00:00.000000\n01/01/2000,00:00:00.000000\nASCII\n1\n')
open(os.path.join(d, 'osc.dat'), 'w').write(''.join(
    '%d,%d,%d,%d\n' % (n + 1, n * 250, int(1000 * math.sin(2 * math.pi * 50 * n / 4000)), 1 if n >= 40 else 0)
    for n in range(80)))
