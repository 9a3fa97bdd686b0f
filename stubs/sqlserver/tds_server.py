#!/usr/bin/env python3
"""
tds_server.py -- a stand-in for Microsoft SQL Server, for running SendEmailDelay without one.

It speaks the part of the TDS wire protocol (MS-TDS, version 7.2-7.4) that the managed
System.Data.SqlClient of Mono 6.8 uses, and hands all the actual work to PostgreSQL through
psycopg2.  There are no canned answers: every result comes from the database.

  PRELOGIN          answered with "encryption not supported", so the client never starts TLS.
  LOGIN7            any user/password is accepted; each client connection gets its own
                    psycopg2 connection (autocommit) to --dsn.
  SQL batch         split at ';' and run statement by statement; every result set is returned.
                    SQL-Server-only session options ("SET NOCOUNT ON", ...) are skipped.
  sp_executesql     "@name" in the SQL text becomes psycopg2's "%(name)s", then run like a batch.
  other procedures  "dbo.Get_X" runs  SELECT * FROM get_x(arg => %s::argtype, ...)  on the
                    PostgreSQL function of the lowercased name (CALL for a PostgreSQL procedure),
                    passing the parameters by name (with or without '@', case-insensitive).
                    OUTPUT parameters are read from the first row's column of the same name
                    (declare them INOUT in PostgreSQL) and sent back as RETURNVALUE tokens.
  errors            a PostgreSQL error becomes SQL Server error 50000, class 16, with PG's message.

Result column types: int2/int4/int8 -> smallint/int/bigint, numeric -> decimal(38,s),
bool -> bit, float4/float8 -> real/float, date -> date, time -> time,
timestamp/timestamptz -> datetime2, bytea -> varbinary(max), everything else -> nvarchar(max).

Usage: /usr/bin/python3 stubs/sqlserver/tds_server.py [--port 14330]
           [--dsn "host=/tmp port=55432 dbname=sendemaildelay user=postgres"] [--verbose]
"""
import argparse
import collections
import datetime as dt
import decimal
import re
import socketserver
import struct
import sys
import uuid

import psycopg2
import psycopg2.extensions

D = decimal.Decimal
decimal.DefaultContext.prec = 80         # numeric values up to 38 digits are scaled without rounding
# Server collation Latin1_General_CI_AS (LCID 1033, sort id 52): the client encodes varchar in cp1252.
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
CODEPAGE = 'cp1252'
DAY1 = dt.date(1, 1, 1)
DT1900 = dt.datetime(1900, 1, 1)

# packet types, token bytes and DONE status bits (MS-TDS 2.2.3 / 2.2.7)
PT_BATCH, PT_RPC, PT_REPLY, PT_ATTENTION, PT_LOGIN7, PT_PRELOGIN = 1, 3, 4, 6, 16, 18
TOK_DONE, TOK_DONEPROC, TOK_DONEINPROC = 0xFD, 0xFE, 0xFF
DONE_MORE, DONE_ERROR, DONE_COUNT, DONE_ATTN = 0x01, 0x02, 0x10, 0x20
CURCMD = {'SELECT': 0xC1, 'INSERT': 0xC3, 'DELETE': 0xC4, 'UPDATE': 0xC5}
PROC_IDS = {10: 'sp_executesql'}
MAX = 0xFFFF                             # maxlen of varchar(max)/nvarchar(max)/varbinary(max)

# TDS data types as they appear in a TYPE_INFO (MS-TDS 2.2.5.4)
FIXED = {0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x3A: 4, 0x3B: 4, 0x3D: 8, 0x3E: 8, 0x7F: 8}
BYTELEN = {0x24, 0x26, 0x37, 0x3F, 0x68, 0x6A, 0x6C, 0x6D, 0x6F}      # guid, intn, decimal, bitn, fltn, datetimn
USHORTLEN = {0xA5, 0xA7, 0xAD, 0xAF, 0xE7, 0xEF}                       # varbinary, varchar, binary, char, nvarchar, nchar
LONGLEN = {0x22, 0x23, 0x63}                                           # image, text, ntext
CHARSET = {0xA7: CODEPAGE, 0xAF: CODEPAGE, 0x23: CODEPAGE, 0xE7: 'utf-16-le', 0xEF: 'utf-16-le', 0x63: 'utf-16-le'}
DECIMALS = {0x37, 0x3F, 0x6A, 0x6C}

Param = collections.namedtuple('Param', 'name output ti value')
log = lambda msg: None                   # replaced in main(); --verbose logs to stderr


# ---------------------------------------------------------------- small encoders
def u16(n):
    return struct.pack('<H', n)


def b_varchar(s):
    b = s.encode('utf-16-le')
    return bytes([len(b) // 2]) + b


def us_varchar(s):
    b = s.encode('utf-16-le')
    return u16(len(b) // 2) + b


def plp(b):
    """Partially length-prefixed value (the (max) types): total length, one chunk, terminator."""
    if b is None:
        return b'\xff' * 8
    return struct.pack('<Q', len(b)) + (struct.pack('<I', len(b)) + b if b else b'') + b'\0\0\0\0'


def done(token, status=0, count=None, curcmd=0):
    if count is not None and count >= 0:
        status |= DONE_COUNT
    return struct.pack('<BHHQ', token, status, curcmd, max(count or 0, 0))


def error_token(msg, number=50000, cls=16):
    body = (struct.pack('<iBB', number, 1, cls) + us_varchar(msg[:4000]) + b_varchar('tds_server')
            + b_varchar('') + struct.pack('<i', 1))
    return bytes([0xAA]) + u16(len(body)) + body


def envchange(kind, new, old):
    body = bytes([kind]) + new + old
    return bytes([0xE3]) + u16(len(body)) + body


def time_bytes(v, scale):
    """TIME part of time/datetime2: units of 10**-scale seconds since midnight, 3-5 bytes."""
    us = (v.hour * 3600 + v.minute * 60 + v.second) * 10**6 + v.microsecond if hasattr(v, 'hour') else 0
    return (us * 10**scale // 10**6).to_bytes(3 if scale <= 2 else 4 if scale <= 4 else 5, 'little')


def date_bytes(v):
    return (dt.date(v.year, v.month, v.day) - DAY1).days.to_bytes(3, 'little')


def tds_type(t, size=0, prec=38, scale=0):
    """(TYPE_INFO bytes, encoder) for sending values as TDS type t; the encoder accepts None."""
    def nullable(fn):                                      # NULL of the 1-byte-length types is length 0
        return lambda v: b'\0' if v is None else fn(v)
    if t == 0x26:                                          # INTN: tinyint/smallint/int/bigint
        return bytes([t, size]), nullable(lambda v: bytes([size]) + int(v).to_bytes(size, 'little', signed=size > 1))
    if t == 0x68:                                          # BITN
        return bytes([t, 1]), nullable(lambda v: bytes([1, 1 if v else 0]))
    if t == 0x6D:                                          # FLTN: real/float
        return bytes([t, size]), nullable(lambda v: bytes([size]) + struct.pack('<f' if size == 4 else '<d', float(v)))
    if t == 0x6A:                                          # DECIMALN: sign byte + 16-byte integer
        def dec(v):
            n = int(D(v).scaleb(scale).to_integral_value(decimal.ROUND_HALF_UP))
            return bytes([17, n >= 0]) + abs(n).to_bytes(16, 'little')
        return bytes([t, 17, prec, scale]), nullable(dec)
    if t == 0x28:                                          # DATEN
        return bytes([t]), nullable(lambda v: b'\x03' + date_bytes(v))
    if t == 0x29:                                          # TIMEN(scale)
        return bytes([t, scale]), nullable(lambda v: bytes([len(time_bytes(v, scale))]) + time_bytes(v, scale))
    if t == 0x2A:                                          # DATETIME2N(scale)
        return bytes([t, scale]), nullable(lambda v: bytes([len(time_bytes(v, scale)) + 3]) + time_bytes(v, scale) + date_bytes(v))
    if t == 0x6F:                                          # DATETIMN(8): days since 1900 + 1/300 s
        def dtm(v):
            if not isinstance(v, dt.datetime):
                v = dt.datetime(v.year, v.month, v.day)
            days, ticks = divmod(round((v.replace(tzinfo=None) - DT1900).total_seconds() * 300), 86400 * 300)
            return struct.pack('<BiI', 8, days, ticks)
        return bytes([t, 8]), nullable(dtm)
    # 0xA7 varchar, 0xE7 nvarchar, 0xA5 varbinary; size in bytes, MAX = PLP-encoded (max) type
    charset = CHARSET.get(t)
    def enc(v):
        if v is None:
            return plp(None) if size == MAX else b'\xff\xff'
        b = str(v).encode(charset, 'replace') if charset else bytes(v)
        return plp(b) if size == MAX else u16(len(b[:size])) + b[:size]   # a declared size truncates
    return bytes([t]) + u16(size) + (COLLATION if charset else b''), enc


def decimal_scale(values):
    """Scale for a numeric column: as many decimals as the data has, within what .NET decimal can hold."""
    vals = [v for v in values if v is not None and v.is_finite()]
    scale = min(28, max([-v.as_tuple().exponent for v in vals] + [0]))
    while scale and any(abs(v.scaleb(scale)) >= 2**96 for v in vals):
        scale -= 1
    return scale


def result_column(oid, values):
    """Choose the TDS type for a PostgreSQL result column (type oid) so ADO.NET gets the natural CLR type."""
    if oid in (21, 23, 20):                                # int2, int4, int8
        return tds_type(0x26, {21: 2, 23: 4, 20: 8}[oid])
    if oid == 16:                                          # bool -> bit (bool)
        return tds_type(0x68)
    if oid in (700, 701):                                  # float4 -> real, float8 -> float
        return tds_type(0x6D, 4 if oid == 700 else 8)
    if oid == 1700:                                        # numeric -> decimal(38, s)
        return tds_type(0x6A, scale=decimal_scale(values))
    if oid == 1082:
        return tds_type(0x28)
    if oid == 1083:
        return tds_type(0x29, scale=7)
    if oid in (1114, 1184):                                # timestamp(tz) -> datetime2(7) (DateTime)
        return tds_type(0x2A, scale=7)
    if oid == 17:                                          # bytea -> varbinary(max) (byte[])
        return tds_type(0xA5, MAX)
    return tds_type(0xE7, MAX)                             # text, varchar, anything else -> nvarchar(max)


def output_type(ti):
    """TDS type for an OUTPUT parameter: the one the client declared (strings truncated to its size)."""
    t, size = ti['t'], ti['size']
    if t in (0x26, 0x30, 0x34, 0x38, 0x7F):
        return tds_type(0x26, size)
    if t in (0x32, 0x68):
        return tds_type(0x68)
    if t in DECIMALS:
        return tds_type(0x6A, prec=ti['prec'] or 38, scale=ti['scale'])
    if t in (0x3B, 0x3E, 0x6D):
        return tds_type(0x6D, size)
    if t in (0x28, 0x29, 0x2A):
        return tds_type(t, scale=ti['scale'])
    if t in (0x3A, 0x3D, 0x6F):
        return tds_type(0x6F)
    kind = 0xA7 if t in (0xA7, 0xAF, 0x23) else 0xA5 if t in (0xA5, 0xAD, 0x22) else 0xE7
    return tds_type(kind, size if t in USHORTLEN and size <= 8000 else MAX)


# ---------------------------------------------------------------- parsing client data
def strip_all_headers(data):
    """Batch and RPC requests start with ALL_HEADERS (TDS 7.2+): total length, then the headers."""
    n = struct.unpack_from('<I', data)[0] if len(data) >= 4 else 0
    return data[n:] if 4 <= n <= len(data) else data


def read_typeinfo(b, pos):
    t = b[pos]
    pos += 1
    ti = {'t': t, 'size': FIXED.get(t, 0), 'prec': 0, 'scale': 0}
    if t in BYTELEN:
        ti['size'] = b[pos]
        pos += 1
        if t in DECIMALS:
            ti['prec'], ti['scale'] = b[pos], b[pos + 1]
            pos += 2
    elif t in (0x29, 0x2A):                                # time, datetime2: scale
        ti['scale'] = b[pos]
        pos += 1
    elif t in USHORTLEN:
        ti['size'] = struct.unpack_from('<H', b, pos)[0]
        pos += 2
    elif t in LONGLEN:
        ti['size'] = struct.unpack_from('<I', b, pos)[0]
        pos += 4
    elif t not in FIXED and t != 0x28:
        raise ValueError('tds_server: unsupported parameter type 0x%02X' % t)
    if t in CHARSET:
        pos += 5                                           # collation; varchar arrives in the server's code page
    return ti, pos


def read_value(ti, b, pos):
    """Decode one parameter value (TYPE_VARBYTE) into the Python value handed to psycopg2."""
    t, size = ti['t'], ti['size']
    if t in USHORTLEN or t in LONGLEN:
        if t in USHORTLEN and size == MAX:                 # PLP: total length, chunks, 0 terminator
            total = struct.unpack_from('<Q', b, pos)[0]
            pos += 8
            if total == 0xFFFFFFFFFFFFFFFF:
                return None, pos
            parts = []
            while True:
                n = struct.unpack_from('<I', b, pos)[0]
                pos += 4
                if not n:
                    break
                parts.append(b[pos:pos + n])
                pos += n
            raw = b''.join(parts)
        else:
            fmt, null = ('<H', 0xFFFF) if t in USHORTLEN else ('<I', 0xFFFFFFFF)
            n = struct.unpack_from(fmt, b, pos)[0]
            pos += struct.calcsize(fmt)
            if n == null:
                return None, pos
            raw = b[pos:pos + n]
            pos += n
        return (raw.decode(CHARSET[t]) if t in CHARSET else bytes(raw)), pos
    if t in FIXED:
        n = FIXED[t]
    else:
        n = b[pos]
        pos += 1
    raw = bytes(b[pos:pos + n])
    pos += n
    if not n:
        return None, pos
    if t in (0x26, 0x30, 0x34, 0x38, 0x7F):
        return int.from_bytes(raw, 'little', signed=n > 1), pos
    if t in (0x32, 0x68):
        return raw[0] != 0, pos
    if t in (0x3B, 0x3E, 0x6D):
        return struct.unpack('<f' if n == 4 else '<d', raw)[0], pos
    if t in DECIMALS:
        v = D(int.from_bytes(raw[1:], 'little')).scaleb(-ti['scale'])
        return (v if raw[0] else -v), pos
    if t in (0x3A, 0x3D, 0x6F):
        if n == 4:                                         # smalldatetime: days, minutes
            days, mins = struct.unpack('<HH', raw)
            return DT1900 + dt.timedelta(days=days, minutes=mins), pos
        days, ticks = struct.unpack('<iI', raw)
        return DT1900 + dt.timedelta(days=days, microseconds=round(ticks * 10000 / 3)), pos
    if t == 0x28:
        return DAY1 + dt.timedelta(days=int.from_bytes(raw, 'little')), pos
    if t in (0x29, 0x2A):
        tb = raw if t == 0x29 else raw[:-3]
        us = int.from_bytes(tb, 'little') * 10**6 // 10**ti['scale']
        if t == 0x29:
            return (dt.datetime.min + dt.timedelta(microseconds=us)).time(), pos
        return dt.datetime.combine(DAY1 + dt.timedelta(days=int.from_bytes(raw[-3:], 'little')), dt.time()) \
            + dt.timedelta(microseconds=us), pos
    if t == 0x24:
        return str(uuid.UUID(bytes_le=raw)), pos
    raise ValueError('tds_server: unsupported parameter type 0x%02X' % t)


# ---------------------------------------------------------------- SQL text handling
SQL_TOKEN = re.compile(r"""'(?:[^']|'')*'?|"(?:[^"]|"")*"?|\$(\w*)\$.*?(?:\$\1\$|$)|--[^\n]*|/\*.*?(?:\*/|$)|@@?\w+|[;%]""", re.S)
MSSQL_SET = re.compile(r'\s*SET\s+(NOCOUNT|XACT_ABORT|ANSI_\w+|ARITHABORT|QUOTED_IDENTIFIER|CONCAT_NULL_YIELDS_NULL|'
                       r'NUMERIC_ROUNDABORT|IMPLICIT_TRANSACTIONS|CURSOR_CLOSE_ON_COMMIT|TEXTSIZE|DATEFORMAT|'
                       r'DATEFIRST|LANGUAGE|LOCK_TIMEOUT|DEADLOCK_PRIORITY|FMTONLY|NO_BROWSETABLE)\b[^;\n]*', re.I)


def split_sql(sql, names=None):
    """Split SQL text into statements at ';' outside quotes and comments.  With names (sp_executesql
    parameters), '@name' becomes '%(name)s' and every '%' is doubled for psycopg2."""
    stmts, buf, code, pos = [], [], False, 0
    for m in SQL_TOKEN.finditer(sql):
        gap, tok = sql[pos:m.start()], m.group()
        pos = m.end()
        buf.append(gap)
        code = code or bool(gap.strip())
        if tok == ';':
            if code:
                stmts.append(''.join(buf))
            buf, code = [], False
            continue
        if names is not None and tok[0] == '@' and tok[1:].lower() in names:
            tok = '%%(%s)s' % tok[1:].lower()
        elif names is not None:
            tok = tok.replace('%', '%%')
        buf.append(tok)
        code = code or not tok.startswith(('--', '/*'))
    buf.append(sql[pos:])
    if code or sql[pos:].strip():
        stmts.append(''.join(buf))
    return [s for s in map(strip_mssql_set, stmts) if s.strip()]


def strip_mssql_set(stmt):
    """Drop leading SQL-Server-only session settings ("SET NOCOUNT ON", "SET ANSI_NULLS ON", ...)."""
    m = MSSQL_SET.match(stmt)
    while m:
        stmt = stmt[m.end():]
        m = MSSQL_SET.match(stmt)
    return stmt


def quote_ident(name):
    return '"%s"' % name.replace('"', '""')


def pg_message(e):
    diag = getattr(e, 'diag', None)
    if diag is not None and diag.message_primary:
        return diag.message_primary + (' (%s)' % diag.message_detail if diag.message_detail else '')
    return str(e).strip() or type(e).__name__


PROC_QUERY = """
SELECT p.oid, p.proname, p.prokind, p.prorettype = 'void'::regtype, a.name, coalesce(a.mode, 'i'), format_type(a.typ, NULL)
  FROM pg_proc p
  LEFT JOIN LATERAL unnest(coalesce(p.proallargtypes, p.proargtypes::oid[]), p.proargnames, p.proargmodes::text[])
       WITH ORDINALITY AS a(typ, name, mode, ord) ON a.typ IS NOT NULL
 WHERE lower(p.proname) = %s AND pg_function_is_visible(p.oid)
 ORDER BY p.oid, a.ord"""


# ---------------------------------------------------------------- one client connection
class Session(socketserver.BaseRequestHandler):
    def setup(self):
        self.packet_size, self.pg, self.procs = 4096, None, {}
        self.peer = '%s:%d' % self.client_address

    def handle(self):
        try:
            while True:
                ptype, status, data = self.read_message()
                if ptype == PT_PRELOGIN:
                    self.send(self.prelogin_reply())
                elif ptype == PT_LOGIN7:
                    if not self.login(data):
                        return
                elif ptype == PT_ATTENTION:                # cancel: the answer was already sent in full
                    self.send(done(TOK_DONE, DONE_ATTN))
                elif ptype in (PT_BATCH, PT_RPC):          # (a reset-connection flag in status needs no work)
                    self.send(self.request_reply(ptype, strip_all_headers(data)))
                else:
                    self.send(error_token('tds_server: unsupported TDS packet type %d' % ptype) + done(TOK_DONE, DONE_ERROR))
        except (EOFError, ConnectionError):
            pass
        finally:
            if self.pg is not None:
                self.pg.close()

    # --- packets
    def recv(self, n):
        buf = bytearray()
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                raise EOFError
            buf += chunk
        return bytes(buf)

    def read_message(self):
        data = bytearray()
        while True:
            ptype, status, length = struct.unpack('>BBH4x', self.recv(8))
            data += self.recv(length - 8)
            if status & 0x01:                              # end of message
                return ptype, status, bytes(data)

    def send(self, payload):
        step, out = self.packet_size - 8, []
        for n, i in enumerate(range(0, max(len(payload), 1), step)):
            chunk = payload[i:i + step]
            last = i + step >= len(payload)
            out.append(struct.pack('>BBHHBB', PT_REPLY, 1 if last else 0, len(chunk) + 8, 51, (n + 1) % 256, 0) + chunk)
        self.request.sendall(b''.join(out))

    # --- login
    @staticmethod
    def prelogin_reply():
        opts = [(0, bytes([16, 0, 0, 0, 0, 0])),          # VERSION 16.0
                (1, b'\x02'),                              # ENCRYPTION: ENCRYPT_NOT_SUP
                (2, b'\x00'),                              # INSTOPT: instance ok
                (4, b'\x00')]                              # MARS off
        head, body = b'', b''
        for token, value in opts:
            head += struct.pack('>BHH', token, len(opts) * 5 + 1 + len(body), len(value))
            body += value
        return head + b'\xff' + body

    def connect_pg(self):
        self.pg = psycopg2.connect(self.server.dsn)
        self.pg.autocommit = True
        self.procs.clear()
        as_text = psycopg2.extensions.new_type((114, 3802, 1186), 'TDS_AS_TEXT', lambda v, cur: v)
        psycopg2.extensions.register_type(as_text, self.pg)     # json, jsonb, interval: keep PG's text

    def login(self, data):
        version, packet_size = struct.unpack_from('<II', data, 4)
        off, cch = struct.unpack_from('<HH', data, 68)
        database = data[off:off + 2 * cch].decode('utf-16-le') or 'master'
        try:
            self.connect_pg()
        except psycopg2.Error as e:
            self.send(error_token('Login failed: ' + pg_message(e), 18456, 14) + done(TOK_DONE, DONE_ERROR))
            return False
        packet_size = max(512, min(packet_size, 32767))
        log('%s login TDS %08X, database %s, packet size %d' % (self.peer, version, database, packet_size))
        ack = b'\x01' + struct.pack('>I', version) + b_varchar('Microsoft SQL Server') + bytes([16, 0, 0, 0])
        self.send(envchange(1, b_varchar(database), b_varchar('master'))
                  + envchange(7, b'\x05' + COLLATION, b'\x00')
                  + bytes([0xAD]) + u16(len(ack)) + ack
                  + envchange(4, b_varchar(str(packet_size)), b_varchar('4096'))
                  + done(TOK_DONE))
        self.packet_size = packet_size
        return True

    # --- requests
    def request_reply(self, ptype, data):
        try:
            if self.pg is None or self.pg.closed:
                self.connect_pg()
            if ptype == PT_BATCH:
                return self.batch(data.decode('utf-16-le'))
            return self.rpc(data)
        except Exception as e:                             # unparsable request or PostgreSQL unreachable
            log('%s error: %s' % (self.peer, e))
            return error_token(pg_message(e)) + done(TOK_DONE, DONE_ERROR)

    def run(self, sql, args=None):
        """Execute one statement; returns (description, rows, rowcount, command tag)."""
        with self.pg.cursor() as cur:
            cur.execute(sql, args)
            rows = cur.fetchall() if cur.description is not None else None
            return cur.description, rows, cur.rowcount, cur.statusmessage or ''

    def batch(self, sql):
        log('%s batch: %s' % (self.peer, sql))
        out = bytearray()
        try:
            for stmt in split_sql(sql):
                out += self.result_tokens(self.run(stmt), TOK_DONE)
            return out + done(TOK_DONE)
        except Exception as e:
            return out + self.failure(e, TOK_DONE, 0)

    def failure(self, e, token, status):
        log('%s error: %s' % (self.peer, pg_message(e)))
        self.procs.clear()                                 # a function may have been redefined
        return error_token(pg_message(e)) + done(token, status | DONE_ERROR)

    @staticmethod
    def result_tokens(result, token, skip=()):
        """COLMETADATA + ROWs + DONE(INPROC) for one statement, or only the DONE when it has no result set
        (or when every column is an output parameter, listed in skip)."""
        desc, rows, rowcount, tag = result
        curcmd = CURCMD.get(tag.split(' ')[0], 0)
        if not desc or {d.name.lower() for d in desc} <= set(skip):
            return done(token, DONE_MORE, -1 if desc else rowcount, curcmd)
        cols = [result_column(d.type_code, [r[i] for r in rows]) for i, d in enumerate(desc)]
        out = bytearray(b'\x81' + u16(len(cols)))
        for d, (info, _) in zip(desc, cols):
            out += b'\0\0\0\0' + u16(0x0001) + info + b_varchar(d.name)     # user type, flags: nullable
        for row in rows:
            out.append(0xD1)
            for v, (_, enc) in zip(row, cols):
                out += enc(v)
        return bytes(out + done(token, DONE_MORE, len(rows), curcmd))

    def rpc(self, data):
        out, pos = bytearray(), 0
        while pos < len(data):
            n = struct.unpack_from('<H', data, pos)[0]
            pos += 2
            if n == 0xFFFF:
                proc_id = struct.unpack_from('<H', data, pos)[0]
                name = PROC_IDS.get(proc_id, 'sp_%d' % proc_id)
                pos += 2
            else:
                name = data[pos:pos + 2 * n].decode('utf-16-le')
                pos += 2 * n
            pos += 2                                       # option flags
            params = []
            while pos < len(data) and data[pos] not in (0xFF, 0xFE, 0x80):     # batch separators
                n = data[pos]
                pname = data[pos + 1:pos + 1 + 2 * n].decode('utf-16-le')
                status = data[pos + 1 + 2 * n]
                ti, pos = read_typeinfo(data, pos + 2 + 2 * n)
                value, pos = read_value(ti, data, pos)
                params.append(Param(pname, bool(status & 0x01), ti, value))
            pos += 1
            out += self.call(name, params, DONE_MORE if pos < len(data) else 0)
        return bytes(out)

    def call(self, name, params, status):
        """Run one RPC; answer its result sets, RETURNSTATUS, RETURNVALUEs and DONEPROC."""
        out = bytearray()
        outputs = {p.name.lstrip('@').lower() for p in params if p.output}
        try:
            if name.lower().split('.')[-1] == 'sp_executesql':
                args = {p.name.lstrip('@').lower(): p.value for p in params[2:]} or None
                log('%s sp_executesql: %s %r' % (self.peer, params[0].value, args))
                results = [self.run(s, args) for s in split_sql(params[0].value, args)]
            else:
                sql, values, void = self.proc_call(name, params)
                log('%s %s: %s %r' % (self.peer, name, sql, values))
                results = [self.run(sql, values)]
                if void:
                    results = [(None, None, -1, '')]
            for result in results:
                out += self.result_tokens(result, TOK_DONEINPROC, outputs)
            out += b'\x79' + struct.pack('<i', 0)         # RETURNSTATUS 0
            for i, p in enumerate(params):
                if p.output:
                    out += self.return_value(i, p, results)
            return bytes(out + done(TOK_DONEPROC, status))
        except Exception as e:
            return bytes(out + self.failure(e, TOK_DONEPROC, status))

    @staticmethod
    def return_value(ordinal, p, results):
        """RETURNVALUE for an OUTPUT parameter: first row's column of the same name, else the value sent."""
        key, value = p.name.lstrip('@').lower(), p.value
        for desc, rows, _, _ in results:
            names = [d.name.lower() for d in desc or ()]
            if key in names:
                value = rows[0][names.index(key)] if rows else None
                break
        info, enc = output_type(p.ti)
        return (b'\xAC' + u16(ordinal) + b_varchar('@' + p.name.lstrip('@')) + b'\x01'
                + b'\0\0\0\0' + u16(0x0001) + info + enc(value))

    def proc_call(self, name, params):
        """SQL calling the PostgreSQL function/procedure for stored procedure `name` with named arguments."""
        key = name.split('.')[-1].strip('[]"').lower()
        if key not in self.procs:
            with self.pg.cursor() as cur:
                cur.execute(PROC_QUERY, (key,))
                found = collections.OrderedDict()
                for oid, proname, kind, void, aname, mode, atype in cur.fetchall():
                    f = found.setdefault(oid, (proname, kind, void, {}))
                    # A RETURNS TABLE / OUT column named like an argument must not hide the argument.
                    if aname and not (mode in ('o', 't') and aname.lower() in f[3]):
                        f[3][aname.lower()] = (aname, mode, atype)
            self.procs[key] = list(found.values())
        candidates = self.procs[key]
        if not candidates:
            raise LookupError("Could not find stored procedure '%s' (no PostgreSQL function %s)" % (name, key))
        sent = {p.name.lstrip('@').lower(): p for p in params}
        for proname, kind, void, args in candidates:
            if set(sent) <= set(args):
                break
        else:
            missing = sorted(set(sent) - set(candidates[0][3]))
            raise LookupError('Procedure or function %s has no parameter named @%s' % (name, missing[0]))
        sql_args, values = [], []
        for k, p in sent.items():
            aname, mode, atype = args[k]
            if mode in ('o', 't') and kind != 'p':          # pure OUT column: read back from the result row
                continue
            sql_args.append('%s => %%s::%s' % (quote_ident(aname), atype))
            values.append(p.value)
        template = 'CALL %s(%s)' if kind == 'p' else 'SELECT * FROM %s(%s)'
        return template % (quote_ident(proname).replace('%', '%%'), ', '.join(sql_args)), values, void and kind != 'p'


# Float parameters stay float8 (a bare 2.5 would be numeric in PostgreSQL).
psycopg2.extensions.register_adapter(float, lambda f: psycopg2.extensions.AsIs("'%r'::float8" % f))


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    global log
    ap = argparse.ArgumentParser(description='SQL Server (TDS) stand-in backed by PostgreSQL')
    ap.add_argument('--port', type=int, default=14330)
    ap.add_argument('--dsn', default='host=/tmp port=55432 dbname=sendemaildelay user=postgres')
    ap.add_argument('--verbose', '-v', action='store_true', help='log every request to stderr')
    opts = ap.parse_args()
    log = (lambda msg: print(msg[:2000], file=sys.stderr, flush=True)) if opts.verbose else (lambda msg: None)
    server = Server(('127.0.0.1', opts.port), Session)
    server.dsn = opts.dsn
    print('tds_server: listening on 127.0.0.1:%d, PostgreSQL %s' % (opts.port, opts.dsn), file=sys.stderr, flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == '__main__':
    main()
