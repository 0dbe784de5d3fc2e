#!/usr/bin/env python3
# Writes a small hand-made shapefile lonbpolcr.shp/.shx/.dbf (two polygons in S-JTSK, INGR 49,
# metres; .dbf text in code page 1252) into the folder that testGDO and testGridMap open:
# a folder literally named C:\temp\GRDS_LCR\geofond under the current directory (on Windows the
# real C:\temp\GRDS_LCR\geofond). Run it from the program's working folder.
import os, struct, sys

folder = r'C:\temp\GRDS_LCR\geofond'
os.makedirs(folder, exist_ok=True)

# outer rings clockwise, holes counter-clockwise, each ring closed
polygons = [
    [[(-777900, -977900), (-777900, -977500), (-777500, -977500), (-777500, -977900), (-777900, -977900)],
     [(-777800, -977800), (-777600, -977800), (-777600, -977600), (-777800, -977600), (-777800, -977800)]],
    [[(-777400, -977400), (-777400, -977100), (-777100, -977100), (-777100, -977400), (-777400, -977400)]],
]
rows = [(1, 'Lipno nad Vltavou'), (2, 'Orlík')]

def record(rings):
    pts = [p for r in rings for p in r]
    xs, ys = [p[0] for p in pts], [p[1] for p in pts]
    b = struct.pack('<i4d2i', 5, min(xs), min(ys), max(xs), max(ys), len(rings), len(pts))
    start = 0
    for r in rings:
        b += struct.pack('<i', start)
        start += len(r)
    for x, y in pts:
        b += struct.pack('<2d', x, y)
    return b

def header(length_bytes, box):
    return struct.pack('>i20xi', 9994, length_bytes // 2) + struct.pack('<2i4d32x', 1000, 5, *box)

recs = [record(p) for p in polygons]
allpts = [p for poly in polygons for r in poly for p in r]
box = (min(p[0] for p in allpts), min(p[1] for p in allpts), max(p[0] for p in allpts), max(p[1] for p in allpts))
shp, shx, offset = b'', b'', 100
for i, r in enumerate(recs):
    shp += struct.pack('>2i', i + 1, len(r) // 2) + r
    shx += struct.pack('>2i', offset // 2, len(r) // 2)
    offset += 8 + len(r)
with open(os.path.join(folder, 'lonbpolcr.shp'), 'wb') as f:
    f.write(header(offset, box) + shp)
with open(os.path.join(folder, 'lonbpolcr.shx'), 'wb') as f:
    f.write(header(100 + len(shx), box) + shx)

fields = [(b'ID', b'N', 6), (b'NAZEV', b'C', 30)]
dbf = struct.pack('<B3xiHH20x', 3, len(rows), 33 + 32 * len(fields), 1 + sum(f[2] for f in fields))
for name, typ, length in fields:
    dbf += struct.pack('<11sc4xB15x', name, typ, length)
dbf += b'\r'
for id_, name in rows:
    dbf += b' ' + str(id_).rjust(6).encode('cp1252') + name.ljust(30).encode('cp1252')
dbf += b'\x1a'
with open(os.path.join(folder, 'lonbpolcr.dbf'), 'wb') as f:
    f.write(dbf)
print('wrote lonbpolcr.shp/.shx/.dbf into', os.path.abspath(folder))
