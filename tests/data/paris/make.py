#!/usr/bin/env python3
"""Writes the binary host files of tests/data/paris by the layout Lorrorio.Paris reads (0-based offsets):
Accounting/Dict/Jobs.dct, a data dictionary, and the control files ts.ctl of the two data folders."""
import os, struct

HERE = os.path.dirname(os.path.abspath(__file__))

def put(buf, pos, data):
    buf[pos:pos + len(data)] = data

def text(s, n):
    return s.encode('ascii')[:n].ljust(n, b'\0')

ALPHA, NUMERIC, DATE, OPTION, LIST, DROPLIST = 0, 1, 3, 7, 8, 9

def field(name, desc, kind, length=0, decimals=0, fmt=0, items=0, custom=0,
          readable=True, writeable=False, required=False, hidden=False, upper=False, signed=False, commas=False):
    """A 52-byte field: name +0, description +8, type (and numeric length) +34, custom description
    id +36/+37, length or format +39, flags +41/+42 and +46/+47, list item count +46."""
    f = bytearray(52)
    put(f, 0, text(name, 8)); put(f, 8, text(desc, 25))
    f[34] = kind | (length << 4 if kind == NUMERIC else 0)
    f[36] = (custom & 15) << 4; f[37] = custom >> 4
    f[39] = (fmt if kind == DATE else length) * 8
    f[41] = (128 if readable else 0) | (1 if hidden else 0)
    f[42] = (1 if writeable else 0) | (16 if required else 0)
    if kind == ALPHA: f[46] = 4 if upper else 0
    if kind == NUMERIC: f[46] = decimals; f[47] = (1 if signed else 0) | (8 if commas else 0)
    if kind in (OPTION, LIST, DROPLIST): put(f, 46, struct.pack('<h', items))
    return f

headers = [("Job common", [field("JCMP", "Company code", ALPHA, 3, upper=True),
                           field("JAREA", "Area", LIST, 5, items=2),
                           field("JSTAT", "Status", DROPLIST, 6, items=2)])]
records = [  # description, primary key name, flags (notes, hidden, ODBC createable), key field count, fields
    ("Job", "Job", (1, 0, 4), 1,
     [field("JOB", "Job", ALPHA, 11, custom=12, writeable=True, required=True, upper=True),
      field("JDESC", "Description", ALPHA, 30, writeable=True),
      field("JCONT", "Contract amount", NUMERIC, 10, decimals=2, signed=True, commas=True),
      field("JTYPE", "Job type", DROPLIST, 11, items=3),
      field("JBILL", "Billing method", OPTION, 16, items=2),
      field("JSTART", "Start date", DATE, fmt=5)]),
    ("Cost code", "Job and cost code", (0, 0, 4), 2,
     [field("CJOB", "Job", ALPHA, 11, custom=12, hidden=True),
      field("CPHASE", "Cost code", ALPHA, 8, custom=13),
      field("CTYPE", "Cost type", OPTION, 8, items=2),
      field("CMEMO", "Memo", ALPHA, 20, hidden=True)])]
altkeys = [("Job by type", 1, ["JTYPE", "JOB"])]  # name, record number, fields
items = ["N", "North", "S", "South", "O", "Open", "C", "Closed", "R", "Residential", "C", "Commercial", "G", "Government",
         "F", "Fixed price", "T", "Time and materials", "L", "Labor", "M", "Material"]

def dictionary():
    itemdata = "\0".join(items).encode('ascii')
    fields = [f for _, fs in headers for f in fs] + [f for r in records for f in r[4]]
    d = bytearray(104 + 46 * len(headers) + 94 * len(records) + 105 * len(altkeys) + 52 * len(fields) + len(itemdata))
    put(d, 6, b"JCM "); put(d, 10, text("9.5.2", 10)); put(d, 20, b"D"); put(d, 21, text("Job Cost Master", 20))
    put(d, 42, struct.pack('<5h', len(headers), len(records), len(altkeys), len(fields), len(itemdata)))
    pos = 104
    for desc, fs in headers:  # description +0, field count +44
        put(d, pos, text(desc, 26)); put(d, pos + 44, struct.pack('<h', len(fs))); pos += 46
    ordinal = {}  # global field ordinals, 1-based, header fields first
    n = sum(len(fs) for _, fs in headers)
    for desc, key, (notes, hidden, odbc), keycount, fs in records:
        put(d, pos, text(desc, 26)); put(d, pos + 26, text(key, 26))
        d[pos + 62] = notes; d[pos + 66] = hidden; d[pos + 68] = odbc
        put(d, pos + 80, struct.pack('<hh', len(fs), keycount)); pos += 94
        for f in fs:
            n += 1; ordinal[(desc, f[:8].rstrip(b'\0').decode())] = n
    for name, record, segs in altkeys:  # name from one byte before the entry, segments +51, record +96
        rdesc = records[record - 1][0]
        put(d, pos - 1, text(name, 40))
        put(d, pos + 51, struct.pack('<%dh' % len(segs), *[ordinal[(rdesc, s)] for s in segs]))
        put(d, pos + 96, struct.pack('<h', record)); pos += 105
    for f in fields:
        put(d, pos, f); pos += 52
    put(d, pos, itemdata)
    return d

def control(company, address, city, state, zipcode, phone, method, batches):
    """ts.ctl: five section counts at 6..15 (none here), then the company at 16, address 50 and 84,
    city 118, state 134, ZIP 139, telephone 150, accounting method 166, batches used 168."""
    c = bytearray(516)
    for pos, value, n in ((16, company, 33), (50, address[0], 33), (84, address[1], 33), (118, city, 15),
                          (134, state, 4), (139, zipcode, 10), (150, phone, 15)):
        put(c, pos, text(value, n))
    put(c, 166, struct.pack('<hh', method, batches))
    return c

def write(path, data):
    path = os.path.join(HERE, path)
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, 'wb') as f:
        f.write(data)

write("Accounting/Dict/Jobs.dct", dictionary())
write("Accounting/Data/Sample Company/ts.ctl",
      control("Sample Company", ("100 Main Street", "Suite 4"), "Springfield", "OR", "97477", "541-555-0100", 1, 1))
write("Accounting/Data/New Company/ts.ctl",
      control("New Company", ("2 Mill Road", ""), "Eugene", "OR", "97401", "541-555-0199", 2, 0))
