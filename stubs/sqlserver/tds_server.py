#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server, for the project's System.Data.SqlClient code under Mono.

It speaks TDS 7.4 on a loopback port (PRELOGIN without encryption, LOGIN7 with any login, SQL
batches, RPC sp_executesql and calls of the project's own stored procedures, transaction manager
requests, ATTENTION) and hands each statement to SQLite. Each database named in a connection
string (Initial Catalog / Database, or USE x) is one SQLite file DATA/<name>.db.

    python3 stubs/sqlserver/tds_server.py --port 14330 --data DIR

Only the T-SQL that the project's SQL uses is rewritten (see REWRITE RULES below); a stored
procedure is kept as its CREATE PROCEDURE text in the table tds_procedures of its database and
its body runs with the call's parameters bound as SQLite named parameters. Catalog questions
(sys.objects, sys.tables, sys.procedures, sys.sql_modules, INFORMATION_SCHEMA.*, OBJECT_ID,
OBJECT_DEFINITION) are answered from what was really created.
"""
import argparse, datetime, decimal, os, re, select, socketserver, sqlite3, struct, sys, threading, traceback, uuid

# ------------------------------------------------------------------ REWRITE RULES (table-driven)
# To teach the stand-in more T-SQL, add a row to one of these tables; rewrite() has the few rules
# that need code (TOP n, IDENTITY, text columns of CREATE TABLE).

# Token sequences (lower-case keys, brackets stripped) replaced by SQLite text.
SEQUENCES = {
    ('dbo', '.'): '',                                   # dbo.Table, [dbo].[Table]
    ('(', 'max', ')'): '',                              # NVARCHAR(MAX)
    ('with', '(', 'nolock', ')'): '', ('(', 'nolock', ')'): '',
    ('clustered',): '', ('nonclustered',): '',
    ('default', 'getdate', '(', ')'): 'DEFAULT (getdate())',
    ('sys', '.', 'objects'): 'sys_objects', ('sys', '.', 'tables'): 'sys_tables',
    ('sys', '.', 'procedures'): 'sys_procedures', ('sys', '.', 'sql_modules'): 'sys_sql_modules',
    ('information_schema', '.', 'tables'): 'information_schema_tables',
    ('information_schema', '.', 'columns'): 'information_schema_columns',
    ('information_schema', '.', 'routines'): 'information_schema_routines',
}
# Single words renamed (T-SQL function -> SQLite function).
RENAMES = {'isnull': 'ifnull', 'len': 'length', 'scope_identity': 'last_insert_rowid'}
# @@variables: SQLite text, or a named parameter that the session binds (see Session.sqlite).
GLOBALS = {'@@identity': 'last_insert_rowid()', '@@rowcount': '@__rowcount', '@@trancount': '@__trancount'}
# Functions SQLite lacks, registered on every connection (OBJECT_ID, DB_NAME... in Session.open).
def now_text(d):
    """The one text form of a datetime in SQLite: sorts and compares as text, read back as datetime."""
    return d.strftime('%Y-%m-%d %H:%M:%S.') + '%03d' % (d.microsecond // 1000)


FUNCTIONS = {
    'getdate': (0, lambda: now_text(datetime.datetime.now())),
    'getutcdate': (0, lambda: now_text(datetime.datetime.utcnow())),
    'newid': (0, lambda: str(uuid.uuid4()).upper()),
}
# SQLite message -> SQL Server error number, for callers that look at SqlException.Number.
ERRORS = [(r'no such table', 208), (r'no such column', 207), (r'already exists', 2714),
          (r'UNIQUE constraint|PRIMARY KEY must be unique', 2627), (r'NOT NULL constraint', 515),
          (r'binding parameter', 137), (r'syntax error|incomplete input', 102)]
TEXT_TYPES = {'char', 'nchar', 'varchar', 'nvarchar', 'text', 'ntext', 'sysname'}
# Catalog of each database: procedures table, and the views that the SEQUENCES above point at.
CATALOG = r"""
CREATE TABLE IF NOT EXISTS main.tds_procedures(name TEXT PRIMARY KEY COLLATE NOCASE, definition TEXT NOT NULL);
CREATE TEMP VIEW sys_objects AS
  SELECT rowid AS object_id, name COLLATE NOCASE AS name, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS type,
         CASE type WHEN 'table' THEN 'USER_TABLE' ELSE 'VIEW' END AS type_desc, 1 AS schema_id
    FROM main.sqlite_master
   WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite!_%' ESCAPE '!' AND name NOT LIKE 'tds!_%' ESCAPE '!'
  UNION ALL SELECT 1000000 + rowid, name, 'P', 'SQL_STORED_PROCEDURE', 1 FROM main.tds_procedures;
CREATE TEMP VIEW sys_tables AS SELECT * FROM sys_objects WHERE type = 'U';
CREATE TEMP VIEW sys_procedures AS SELECT * FROM sys_objects WHERE type = 'P';
CREATE TEMP VIEW sys_sql_modules AS SELECT 1000000 + rowid AS object_id, definition FROM main.tds_procedures;
CREATE TEMP VIEW information_schema_tables AS
  SELECT db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME,
         CASE type WHEN 'U' THEN 'BASE TABLE' ELSE 'VIEW' END AS TABLE_TYPE FROM sys_objects WHERE type IN ('U', 'V');
CREATE TEMP VIEW information_schema_columns AS
  SELECT db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, t.name AS TABLE_NAME, c.name COLLATE NOCASE AS COLUMN_NAME,
         c.cid + 1 AS ORDINAL_POSITION, lower(trim(substr(c.type, 1, instr(c.type || '(', '(') - 1))) AS DATA_TYPE,
         CASE c."notnull" WHEN 1 THEN 'NO' ELSE 'YES' END AS IS_NULLABLE
    FROM sys_tables t JOIN pragma_table_info(t.name) c;
CREATE TEMP VIEW information_schema_routines AS
  SELECT db_name() AS ROUTINE_CATALOG, 'dbo' AS ROUTINE_SCHEMA, name AS ROUTINE_NAME, 'PROCEDURE' AS ROUTINE_TYPE,
         definition AS ROUTINE_DEFINITION FROM main.tds_procedures;
"""

# ------------------------------------------------------------------ tokens, statements, rewriting
TOKEN = re.compile(r"""(?P<space>\s+|--[^\n]*|/\*.*?\*/)|(?P<str>[Nn]?'(?:[^']|'')*')|(?P<name>\[[^\]]*\]|"[^"]*")
    |(?P<var>@@?\w+)|(?P<num>(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?)|(?P<word>[^\W\d]\w*|\#{1,2}\w+)|(?P<op><>|!=|>=|<=|\S)""",
                   re.X | re.S)


class Tok(str):
    """One token: its text, kind (str, name, var, num, word, op), offset, and key for matching."""
    def __new__(cls, text, kind, pos=0):
        t = super().__new__(cls, text)
        t.kind, t.pos = kind, pos
        t.key = text[1:-1].lower() if kind == 'name' else text.lower()
        return t


def tokenize(sql):
    toks = []
    for m in TOKEN.finditer(sql):
        kind, text = m.lastgroup, m.group()
        if kind == 'str' and text[0] in 'Nn':
            text = text[1:]                                           # N'...' -> '...'
        if kind != 'space':
            toks.append(Tok(text, kind, m.start()))
    return toks


STARTERS = {'select', 'insert', 'update', 'delete', 'set', 'create', 'alter', 'drop', 'use', 'exec', 'execute',
            'begin', 'end', 'commit', 'rollback', 'declare', 'truncate', 'print', 'return', 'if', 'while', 'merge'}


def continues(cur, key):
    """Whether a starter keyword still belongs to the statement in cur (INSERT ... SELECT, UPDATE ... SET)."""
    head, seen = cur[0].key, {t.key for t in cur[1:] if t.kind == 'word'}
    if key == 'select':
        return cur[-1].key in ('union', 'all', 'except', 'intersect') or head in ('with', 'create', 'alter') \
            or (head == 'insert' and not seen & {'select', 'values'})
    if key == 'if':
        return head in ('drop', 'create')                               # DROP TABLE IF EXISTS
    return key == 'set' and head == 'update' and 'set' not in seen


def split(toks):
    """Statements of a batch: at ';' and before a keyword that starts a statement (T-SQL needs no ';')."""
    stmts, cur, depth, case = [], [], 0, 0
    for t in toks:
        if len(cur) > 1 and cur[0].key in ('create', 'alter') and cur[1].key in ('proc', 'procedure'):
            cur.append(t)                                            # a procedure takes the rest of the batch
            continue
        if t == ';' and depth == 0:
            if cur:
                stmts.append(cur)
            cur = []
            continue
        key = t.key if t.kind == 'word' else None
        if key == 'end' and case:
            case -= 1
        elif key in STARTERS and depth == 0 and case == 0 and cur and not continues(cur, key):
            stmts.append(cur)
            cur = []
        depth += (t == '(') - (t == ')')
        case += key == 'case'
        cur.append(t)
    return stmts + [cur] if cur else stmts


def matching(toks, i):
    """Index of the ')' that closes the '(' at toks[i]."""
    depth = 0
    for j in range(i, len(toks)):
        depth += (toks[j] == '(') - (toks[j] == ')')
        if depth == 0:
            return j
    return len(toks) - 1


def rewrite(toks):
    """T-SQL statement tokens -> SQLite text."""
    out, limits, depth, i = [], [], 0, 0
    ddl = len(toks) > 1 and toks[0].key in ('create', 'alter') and toks[1].key == 'table'
    identity = False
    while i < len(toks):
        t = toks[i]
        seq = next((s for s in SEQUENCES if tuple(x.key for x in toks[i:i + len(s)]) == s), None)
        if seq:
            out.append(SEQUENCES[seq])
            i += len(seq)
            continue
        if t.key == 'top' and out and out[-1].lower() in ('select', 'distinct'):    # TOP n / TOP (n) -> LIMIT n
            end = matching(toks, i + 1) if toks[i + 1] == '(' else i + 1
            limits.append((depth, ' '.join(toks[i + 1:end + 1])))
            i = end + 1
            continue
        if t == ')' and limits and limits[-1][0] == depth:
            out.append('LIMIT ' + limits.pop()[1])
        if ddl and t.key == 'identity' and toks[i + 1] == '(':                  # INT IDENTITY(1,1) -> rowid alias
            if out[-1] == ')':                                                  # NUMERIC(18, 0): size goes too
                del out[len(out) - 1 - out[::-1].index('('):]
            out[-1] = 'INTEGER PRIMARY KEY AUTOINCREMENT'
            identity, i = True, matching(toks, i + 1) + 1
            continue
        if identity and t.key == 'primary' and toks[i + 1].key == 'key':        # ... and its own PRIMARY KEY goes
            j = i + 2 + (toks[i + 2].key in ('clustered', 'nonclustered'))
            if toks[j] == '(':                                                  # table constraint: drop it whole
                while out and out[-1] != ',':
                    out.pop()
                out.pop()
                j = matching(toks, j) + 1
            i = j
            continue
        if ddl and t.kind in ('word', 'name') and t.key in TEXT_TYPES and out and out[-1] not in (',', '('):
            end = matching(toks, i + 1) if i + 1 < len(toks) and toks[i + 1] == '(' else i
            out.append(t if end == i + 3 and toks[i + 2].key == 'max' else ' '.join(toks[i:end + 1]))
            if end + 1 < len(toks) and toks[end + 1].key == 'collate':           # CI collations compare as NOCASE
                out.append('COLLATE ' + ('NOCASE' if '_ci' in toks[end + 2].key else 'BINARY'))
                end += 2
            else:
                out.append('COLLATE NOCASE')
            i = end + 1
            continue
        depth += (t == '(') - (t == ')')
        if t.kind == 'var':
            out.append(GLOBALS.get(t.key, t.key))
        else:
            out.append(RENAMES.get(t.key, t) if t.kind == 'word' and toks[i + 1:i + 2] == ['('] else t)
        i += 1
    out += ['LIMIT ' + n for _, n in reversed(limits)]
    return ' '.join(x for x in out if x)


def object_name(text):
    """'dbo.[Name]' -> 'Name'."""
    return str(text).split('.')[-1].strip('[]"')


def parse_procedure(definition):
    """CREATE PROCEDURE text -> (name, [(param, default tokens)], body tokens)."""
    toks = tokenize(definition)
    i = 2
    while toks[i + 1] == '.':                                                   # dbo.Name
        i += 2
    name, i, params = object_name(toks[i]), i + 1, []
    while toks[i].key != 'as':
        if toks[i].kind == 'var':
            j = i + 1
            while toks[j] != ',' and toks[j].key != 'as' and not (toks[j] == ')' and toks[j + 1].key == 'as'):
                j = matching(toks, j) if toks[j] == '(' else j
                j += 1
            decl = toks[i:j]
            eq = next((k for k, x in enumerate(decl) if x == '='), None)
            default = [x for x in decl[eq + 1:] if x.key not in ('out', 'output', 'readonly')] if eq else None
            params.append((toks[i].key[1:], default))
            i = j
        else:
            i += 1
    return name, params, toks[i + 1:]


class TSqlError(Exception):
    def __init__(self, message, number=50000):
        super().__init__(message)
        self.number = number


# ------------------------------------------------------------------ values: SQLite <-> TDS
class TinyInt(int): pass
class SmallInt(int): pass
class Int(int): pass
class BigInt(int): pass
class Text(str): pass                                 # value of a declared character column


def parse_datetime(s):
    return datetime.datetime.fromisoformat(s.strip().replace('T', ' '))


def _converter(make):
    def convert(raw):
        text = raw.decode('utf-8', 'replace')
        try:
            return make(text)
        except (ValueError, ArithmeticError):
            return Text(text)
    return convert


# Declared column type (first word) -> Python value, which picks the TDS type (column_type).
_integral = lambda cls: lambda s: cls(int(decimal.Decimal(s)))
DECLARED = {'tinyint': _integral(TinyInt), 'smallint': _integral(SmallInt), 'int': _integral(Int),
            'integer': _integral(Int), 'bigint': _integral(BigInt), 'bit': lambda s: bool(int(decimal.Decimal(s))),
            'decimal': decimal.Decimal, 'numeric': decimal.Decimal, 'money': decimal.Decimal,
            'smallmoney': decimal.Decimal, 'float': float, 'real': float, 'double': float,
            'datetime': parse_datetime, 'datetime2': parse_datetime, 'smalldatetime': parse_datetime,
            'date': parse_datetime, 'uniqueidentifier': Text, 'xml': Text}
for _name, _make in DECLARED.items():
    sqlite3.register_converter(_name, _converter(_make))
for _name in TEXT_TYPES:
    sqlite3.register_converter(_name, _converter(Text))
for _name in ('varbinary', 'binary', 'image', 'blob'):
    sqlite3.register_converter(_name, bytes)

COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])      # SQL_Latin1_General_CP1_CI_AS
DATETIME_TEXT = re.compile(r'\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$')           # what now_text and params write
NULL_PLP = b'\xff' * 8
VERBOSE = False


def plp(data):
    return struct.pack('<Q', len(data)) + (struct.pack('<I', len(data)) + data if data else b'') + b'\0\0\0\0'


def encode_datetime(d):
    delta = d - datetime.datetime(1900, 1, 1)
    ticks = round((delta.seconds + delta.microseconds / 1e6) * 300)
    return b'\x08' + struct.pack('<iI', delta.days + ticks // 25920000, ticks % 25920000)


def encode_decimal(scale):
    def encode(v):
        q = int(decimal.Decimal(v).scaleb(scale).to_integral_value())
        return bytes([17, q >= 0]) + abs(q).to_bytes(16, 'little')
    return encode


def column_type(values):
    """(TYPE_INFO bytes, value encoder) for one result column, from its values' Python types."""
    kinds = {type(v) for v in values if v is not None}
    if kinds <= {int, BigInt, Int, SmallInt, TinyInt} and kinds:                 # untyped int: int, or bigint if it must
        n = 8 if BigInt in kinds else 4 if kinds & {int, Int} else 2 if SmallInt in kinds else 1
        low, high = (0, 255) if n == 1 else (-2 ** (8 * n - 1), 2 ** (8 * n - 1) - 1)
        if any(not low <= x <= high for x in values if x is not None):
            n = 8
        fmt = {1: '<B', 2: '<h', 4: '<i', 8: '<q'}[n]
        return bytes([0x26, n]), lambda x: bytes([n]) + struct.pack(fmt, x)
    if kinds <= {float, int, BigInt, Int, SmallInt, TinyInt} and kinds:
        return b'\x6d\x08', lambda x: b'\x08' + struct.pack('<d', x)
    if kinds == {bool}:
        return b'\x68\x01', lambda x: bytes([1, x])
    if kinds == {decimal.Decimal}:
        scale = min(38, max(max(0, -x.as_tuple().exponent) for x in values if x is not None))
        return bytes([0x6a, 17, 38, scale]), encode_decimal(scale)
    if kinds == {datetime.datetime} or kinds == {str} and all(DATETIME_TEXT.match(x) for x in values if x is not None):
        return b'\x6f\x08', lambda x: encode_datetime(parse_datetime(x) if isinstance(x, str) else x)
    if kinds == {bytes}:
        return b'\xa5\xff\xff', plp
    return b'\xe7\xff\xff' + COLLATION, lambda x: plp(str(x).encode('utf-16-le'))


def decode_param(t, raw, scale):
    """TDS parameter value -> SQLite value."""
    if t in (0x30, 0x34, 0x38, 0x7f, 0x26):
        return int.from_bytes(raw, 'little', signed=t != 0x30 and len(raw) > 1)
    if t in (0x32, 0x68):
        return int(raw[0] != 0)
    if t in (0x3b, 0x3e, 0x6d):
        return struct.unpack('<f' if len(raw) == 4 else '<d', raw)[0]
    if t in (0x6a, 0x6c):
        d = decimal.Decimal(int.from_bytes(raw[1:], 'little')).scaleb(-scale) * (1 if raw[0] else -1)
        return int(d) if scale == 0 else float(d)
    if t in (0x3c, 0x6e, 0x7a):                                                   # money: high half first
        return int.from_bytes(raw[4:] + raw[:4], 'little', signed=True) / 10000
    if t in (0x3d, 0x6f, 0x3a):                                                   # days, then 1/300 s (or minutes)
        days, part = struct.unpack('<iI', raw) if len(raw) == 8 else (raw[0] | raw[1] << 8, (raw[2] | raw[3] << 8) * 18000)
        return now_text(datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, milliseconds=round(part * 10 / 3)))
    if t in (0x28, 0x2a):
        days = int.from_bytes(raw[-3:], 'little')
        secs = int.from_bytes(raw[:-3], 'little') / 10 ** scale if t == 0x2a else 0
        return now_text(datetime.datetime(1, 1, 1) + datetime.timedelta(days=days, seconds=secs))
    if t == 0x24:
        return str(uuid.UUID(bytes_le=bytes(raw))).upper()
    if t in (0xe7, 0xef, 0x63):
        return raw.decode('utf-16-le')
    if t in (0xa7, 0xaf, 0x23):
        return raw.decode('cp1252')
    if t in (0xa5, 0xad, 0x22):
        return bytes(raw)
    raise TSqlError('parameter type 0x%02x is not supported by the stand-in' % t)


FIXED = {0x1f: 0, 0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x3a: 4, 0x3b: 4, 0x3c: 8, 0x3d: 8, 0x3e: 8, 0x7a: 4, 0x7f: 8}
CHARS = (0xa7, 0xaf, 0xe7, 0xef, 0xa5, 0xad)              # (n)(var)char, (var)binary: 2-byte length


class Reader:
    def __init__(self, data, pos=0):
        self.d, self.p = data, pos

    def take(self, n):
        self.p += n
        return self.d[self.p - n:self.p]

    def u8(self):
        return self.take(1)[0]

    def num(self, fmt):
        return struct.unpack('<' + fmt, self.take(struct.calcsize(fmt)))[0]

    def bvarchar(self):
        return self.take(self.u8() * 2).decode('utf-16-le')

    def value(self):
        """TYPE_INFO and value of one RPC parameter."""
        t, scale = self.u8(), 0
        if t in FIXED:
            return decode_param(t, self.take(FIXED[t]), 0) if FIXED[t] else None
        if t in (0x6a, 0x6c):
            self.take(2)
            scale = self.u8()
        elif t in (0x29, 0x2a, 0x2b):
            scale = self.u8()
        elif t in CHARS:
            size = self.num('H')
            self.take(5 if t in (0xa7, 0xaf, 0xe7, 0xef) else 0)
            if size == 0xffff:                                                      # (MAX): PLP chunks
                total, raw = self.take(8), b''
                if total == NULL_PLP:
                    return None
                while (n := self.num('I')):
                    raw += self.take(n)
                return decode_param(t, raw, 0)
            n = self.num('H')
            return None if n == 0xffff else decode_param(t, self.take(n), 0)
        elif t in (0x22, 0x23, 0x63):                                               # image, text, ntext
            self.take(4 + (5 if t != 0x22 else 0))
            n = self.num('i')
            return None if n == -1 else decode_param(t, self.take(n), 0)
        elif t != 0x28:
            self.u8()                                                               # INTN, FLTN... size
        n = self.u8()
        return decode_param(t, self.take(n), scale) if n else None


def b_varchar(s):
    return bytes([len(s)]) + s.encode('utf-16-le')


def token(kind, body):
    return bytes([kind]) + struct.pack('<H', len(body)) + body


def envchange(kind, new, old):
    return token(0xe3, bytes([kind]) + new + old)


def done(kind, status, cmd=0, count=0):
    return struct.pack('<BHHQ', kind, status, cmd, count)


DONE, DONEPROC, DONEINPROC = 0xfd, 0xfe, 0xff
MORE, ERROR, COUNT, ATTN = 0x01, 0x02, 0x10, 0x20
CURCMD = {'select': 0xc1, 'insert': 0xc3, 'delete': 0xc4, 'update': 0xc5}


# ------------------------------------------------------------------ one client connection
class Session(socketserver.BaseRequestHandler):
    STATEMENTS = [  # leading words of a statement -> method; everything else goes to SQLite
        (r'SET NOCOUNT (ON|OFF)\b', 'set_nocount'), (r'SET (?!@)', 'ignore'), (r'USE\b', 'use'),
        (r'BEGIN (TRAN|TRANSACTION)\b', 'begin_tran'), (r'(COMMIT|ROLLBACK)\b', 'end_tran'),
        (r'(BEGIN|END)( TRY| CATCH)?$', 'ignore'), (r'(CREATE|ALTER) (PROC|PROCEDURE)\b', 'create_proc'),
        (r'DROP (PROC|PROCEDURE)\b', 'drop_proc'), (r'EXEC(UTE)?\b', 'exec_proc')]

    def setup(self):
        self.db = self.dbname = self.login_db = None
        self.nocount, self.trancount, self.rowcount, self.tran_id, self.packet_size = False, 0, 0, 0, 4096

    def handle(self):
        handlers = {18: self.prelogin, 16: self.login, 1: self.batch, 3: self.rpc, 14: self.tm, 6: self.attention}
        while (msg := self.read_message()):
            kind, status, data = msg
            if status & 0x18 and self.db:
                self.reset(keep_tran=status & 0x10)
            if kind not in handlers:
                print('tds: packet type %d not supported' % kind, file=sys.stderr)
                return
            self.send(self.watched(handlers[kind], data) if kind in (1, 3, 14) else handlers[kind](data))

    def watched(self, handler, data):
        """Runs a request while watching the socket: an ATTENTION (cancel, timeout) interrupts SQLite."""
        wake_r, wake_w = os.pipe()
        attention = []

        def watch():
            if self.request in select.select([self.request, wake_r], [], [])[0]:
                attention.append(self.read_message())
                self.db.interrupt()
        watcher = threading.Thread(target=watch)
        watcher.start()
        try:
            out = handler(data)
        finally:
            os.write(wake_w, b'.')
            watcher.join()
            os.close(wake_r)
            os.close(wake_w)
        if self.trancount and not self.db.in_transaction:                 # SQLite rolled back on interrupt
            self.trancount, out = 0, out + envchange(10, b'\x00', b'\x08' + struct.pack('<Q', self.tran_id))
        return out + done(DONE, ATTN) if attention else out

    def finish(self):
        if self.db:
            self.db.close()

    # ---- packets
    def read_exact(self, n):
        data = b''
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def read_message(self):
        data, first = b'', None
        while True:
            head = self.read_exact(8)
            if not head:
                return None
            kind, status, length = struct.unpack('>BBH', head[:4])
            data += self.read_exact(length - 8) or b''
            first = status if first is None else first
            if status & 0x01:
                return kind, first, data

    def send(self, data):
        size, buf = self.packet_size - 8, b''
        chunks = [data[i:i + size] for i in range(0, len(data), size)] or [b'']
        for n, chunk in enumerate(chunks, 1):
            buf += struct.pack('>BBHHBB', 4, n == len(chunks), len(chunk) + 8, 0, n % 256, 0) + chunk
        self.request.sendall(buf)

    # ---- login
    def prelogin(self, data):
        options = [(0, bytes([13, 0, 0x10, 0, 0, 0])), (1, b'\x02'), (2, b'\x00'), (3, b''), (4, b'\x00')]
        table, body = b'', b''
        for opt, value in options:                      # ENCRYPTION 2 = ENCRYPT_NOT_SUP: no TLS at all
            table += struct.pack('>BHH', opt, 5 * len(options) + 1 + len(body), len(value))
            body += value
        return table + b'\xff' + body

    def login(self, data):
        self.packet_size = max(512, min(32767, struct.unpack_from('<I', data, 8)[0]))
        offset, length = struct.unpack_from('<HH', data, 68)
        self.login_db = data[offset:offset + 2 * length].decode('utf-16-le') or 'master'
        try:
            self.open(self.login_db)
        except TSqlError as e:
            return self.error(e) + done(DONE, ERROR)
        ack = b'\x01' + bytes([0x74, 0, 0, 4]) + b_varchar('Microsoft SQL Server') + bytes([13, 0, 0x10, 0])
        return (envchange(1, b_varchar(self.dbname), b_varchar('master')) + envchange(7, b'\x05' + COLLATION, b'\x00')
                + envchange(4, b_varchar(str(self.packet_size)), b_varchar('4096')) + token(0xad, ack) + done(DONE, 0))

    def open(self, name):
        name = name.strip('[]"')
        if not re.fullmatch(r'\w[\w.-]*', name):
            raise TSqlError('Cannot open database "%s" requested by the login.' % name, 4060)
        db = sqlite3.connect(os.path.join(DATA, name.lower() + '.db'), isolation_level=None, timeout=20,
                             detect_types=sqlite3.PARSE_DECLTYPES, check_same_thread=False)
        db.execute('PRAGMA journal_mode=WAL')
        for fname, (nargs, fn) in FUNCTIONS.items():
            db.create_function(fname, nargs, fn)
        db.create_function('db_name', 0, lambda: name)
        db.create_function('object_id', -1, lambda obj, kind=None: (db.execute(
            "SELECT object_id FROM sys_objects WHERE name = ? AND (?2 IS NULL OR type = trim(?2))",
            (str(obj).split('.')[-1].strip('[]"'), kind)).fetchone() or [None])[0])
        db.create_function('object_definition', 1, lambda oid: (db.execute(
            'SELECT definition FROM sys_sql_modules WHERE object_id = ?', (oid,)).fetchone() or [None])[0])
        db.executescript(CATALOG)
        if self.db:
            self.db.close()
        self.db, self.dbname = db, name

    def reset(self, keep_tran):
        """RESETCONNECTION from the pool: back to the login's database and defaults."""
        self.nocount = False
        if self.trancount and not keep_tran:
            self.db.execute('ROLLBACK')
            self.trancount = 0
        if self.trancount:
            return
        if self.dbname != self.login_db:
            self.open(self.login_db)

    def error(self, e):
        msg = str(e) or repr(e)
        if not isinstance(e, (sqlite3.Error, TSqlError)):
            traceback.print_exc()
        number = getattr(e, 'number', None) or next((n for p, n in ERRORS if re.search(p, msg)), 50000)
        print('tds: error %d: %s' % (number, msg), file=sys.stderr)
        body = struct.pack('<IBB', number, 1, 16) + struct.pack('<H', len(msg)) + msg.encode('utf-16-le')
        return token(0xaa, body + b_varchar('tds_server') + b_varchar('') + struct.pack('<I', 1))

    def attention(self, data):
        return done(DONE, ATTN)

    # ---- requests
    def batch(self, data):
        sql = data[struct.unpack_from('<I', data)[0]:].decode('utf-16-le')      # skip ALL_HEADERS
        out = bytearray()
        try:
            self.run(sql, {}, out, DONE)
            return bytes(out) + done(DONE, 0)
        except Exception as e:
            return bytes(out) + self.error(e) + done(DONE, ERROR)

    def rpc(self, data):
        r = Reader(data, struct.unpack_from('<I', data)[0])
        out = bytearray()
        try:
            while r.p < len(r.d):
                n = r.num('H')
                name = {10: 'sp_executesql'}.get(r.num('H'), '?') if n == 0xffff else r.take(2 * n).decode('utf-16-le')
                r.num('H')                                                          # option flags
                params = []
                while r.p < len(r.d) and r.d[r.p] not in (0x80, 0xff):
                    pname = r.bvarchar()
                    r.u8()                                                          # status: OUTPUT is not sent back
                    params.append((pname.lstrip('@').lower(), r.value()))
                r.p += 1
                if name.lower() == 'sp_executesql':
                    self.run(params[0][1], dict(params[2:]), out, DONEINPROC)
                else:
                    self.call(name, {k: v for k, v in params if k}, [v for k, v in params if not k], out)
                out += b'\x79' + struct.pack('<i', 0) + done(DONEPROC, MORE * (r.p < len(r.d)))   # RETURNSTATUS 0
            return bytes(out)
        except Exception as e:
            return bytes(out) + self.error(e) + done(DONEPROC, ERROR)

    def tm(self, data):
        r = Reader(data, struct.unpack_from('<I', data)[0])
        kind = r.num('H')
        try:
            if kind == 5:                                                           # TM_BEGIN_XACT
                return self.transaction('begin') + done(DONE, 0)
            name = r.take(r.u8()).decode('utf-16-le')                              # SqlClient sends a byte count
            if kind == 9:                                                           # TM_SAVE_XACT
                self.db.execute('SAVEPOINT "%s"' % name.replace('"', ''))
                return done(DONE, 0)
            if kind == 8 and name:                                                  # rollback to a savepoint
                self.db.execute('ROLLBACK TO "%s"' % name.replace('"', ''))
                return done(DONE, 0)
            flags = r.u8()
            out = self.transaction({7: 'commit', 8: 'rollback'}[kind])
            return out + (self.transaction('begin') if flags & 1 else b'') + done(DONE, 0)
        except Exception as e:
            return self.error(e) + done(DONE, ERROR)

    def transaction(self, what):
        """BEGIN / COMMIT / ROLLBACK with SQL Server's nesting count; ENVCHANGE when the outer one changes."""
        descriptor = struct.pack('<Q', self.tran_id)
        if what == 'begin':
            self.trancount += 1
            if self.trancount > 1:
                return b''
            self.db.execute('BEGIN IMMEDIATE')
            self.tran_id += 1
            return envchange(8, b'\x08' + struct.pack('<Q', self.tran_id), b'\x00')
        if not self.trancount:
            raise TSqlError('The %s TRANSACTION request has no corresponding BEGIN TRANSACTION.' % what.upper(),
                            3902 if what == 'commit' else 3903)
        self.trancount = self.trancount - 1 if what == 'commit' else 0
        if self.trancount:
            return b''
        self.db.execute(what.upper())
        return envchange(9 if what == 'commit' else 10, b'\x00', b'\x08' + descriptor)

    # ---- statements
    def run(self, sql, params, out, kind):
        """Runs a batch (or a procedure body) statement by statement, adding result tokens to out."""
        toks = tokenize(sql) if isinstance(sql, str) else sql
        if VERBOSE and isinstance(sql, str):
            print('tds: %s %r' % (self.dbname, dict(params) or ''), sql, file=sys.stderr, flush=True)
        for stmt in split(toks):
            lead = ' '.join(t.upper() for t in stmt[:4])
            method = next((m for p, m in self.STATEMENTS if re.match(p, lead)), 'sqlite')
            getattr(self, method)(stmt, params, out, kind, sql)

    def ignore(self, stmt, params, out, kind, sql):
        pass

    def set_nocount(self, stmt, params, out, kind, sql):
        self.nocount = stmt[2].key == 'on'

    def use(self, stmt, params, out, kind, sql):
        if self.trancount:
            raise TSqlError('USE is not supported inside a transaction by the stand-in.')
        old = self.dbname
        self.open(stmt[1])
        out += envchange(1, b_varchar(self.dbname), b_varchar(old))

    def begin_tran(self, stmt, params, out, kind, sql):
        out += self.transaction('begin')

    def end_tran(self, stmt, params, out, kind, sql):
        out += self.transaction(stmt[0].key)

    def create_proc(self, stmt, params, out, kind, sql):
        text = sql[stmt[0].pos:].strip() if isinstance(sql, str) else ' '.join(stmt)
        if stmt[0].key == 'alter':                                  # SQL Server keeps the text as CREATE
            text = 'CREATE' + text[5:]
        name = parse_procedure(text)[0]
        exists = self.db.execute('SELECT 1 FROM tds_procedures WHERE name = ?', (name,)).fetchone()
        if exists and stmt[0].key == 'create':
            raise TSqlError("There is already an object named '%s' in the database." % name, 2714)
        if not exists and stmt[0].key == 'alter':
            raise TSqlError("Could not find stored procedure '%s'." % name, 2812)
        self.db.execute('INSERT OR REPLACE INTO tds_procedures(name, definition) VALUES (?, ?)', (name, text))

    def drop_proc(self, stmt, params, out, kind, sql):
        if not self.db.execute('DELETE FROM tds_procedures WHERE name = ?', (object_name(stmt[-1]),)).rowcount:
            raise TSqlError("Cannot drop the procedure '%s'." % object_name(stmt[-1]), 3701)

    def exec_proc(self, stmt, params, out, kind, sql):
        """EXEC name [@p =] value, ... : each value is evaluated by SQLite with the caller's parameters."""
        i = 1
        while i + 1 < len(stmt) and stmt[i + 1] == '.':
            i += 2
        named, positional, args, cur, depth = {}, [], [], [], 0
        for t in stmt[i + 1:] + [Tok(',', 'op')]:
            if t == ',' and depth == 0:
                args += [cur] if cur else []
                cur = []
            else:
                depth += (t == '(') - (t == ')')
                cur.append(t)
        for arg in args:
            expr = arg[2:] if len(arg) > 2 and arg[0].kind == 'var' and arg[1] == '=' else arg
            value = self.db.execute('SELECT ' + rewrite(expr), self.bind(params)).fetchone()[0]
            if expr is arg:
                positional.append(value)
            else:
                named[arg[0].key[1:]] = value
        self.call(object_name(stmt[i]), named, positional, out)

    def call(self, name, named, positional, out):
        name = object_name(name)
        row = self.db.execute('SELECT definition FROM tds_procedures WHERE name = ?', (name,)).fetchone()
        if not row:
            raise TSqlError("Could not find stored procedure '%s'." % name, 2812)
        _, declared, body = parse_procedure(row[0])
        params = {}
        for n, (pname, default) in enumerate(declared):
            if pname in named:
                params[pname] = named[pname]
            elif n < len(positional):
                params[pname] = positional[n]
            elif default is not None:
                params[pname] = self.db.execute('SELECT ' + rewrite(default)).fetchone()[0]
            else:
                raise TSqlError("Procedure or function '%s' expects parameter '@%s', which was not supplied."
                                % (name, pname), 201)
        self.run(body, params, out, DONEINPROC)

    def bind(self, params):
        return dict(params, __rowcount=self.rowcount, __trancount=self.trancount)

    def sqlite(self, stmt, params, out, kind, sql):
        cur = self.db.execute(rewrite(stmt), self.bind(params))
        status = MORE | (0 if self.nocount else COUNT)
        if cur.description:
            rows = cur.fetchall()
            self.rowcount = len(rows)
            out += self.result_set(cur.description, rows) + done(kind, status, 0xc1, len(rows))
        elif cur.rowcount >= 0:
            self.rowcount = cur.rowcount
            out += done(kind, status, CURCMD.get(stmt[0].key, 0), cur.rowcount)

    def result_set(self, description, rows):
        """COLMETADATA and one ROW token per row."""
        types = [column_type([row[i] for row in rows]) for i in range(len(description))]
        meta = b'\x81' + struct.pack('<H', len(description))
        for (name, *_), (info, _) in zip(description, types):
            name = '' if re.search(r"[()'@+*/=<>|-]|^\d", name) else name     # unnamed expression
            meta += struct.pack('<IH', 0, 0x0001) + info + b_varchar(name)
        body = bytearray(meta)
        for row in rows:
            body += b'\xd1'
            for value, (info, encode) in zip(row, types):
                body += (NULL_PLP if info[1:3] == b'\xff\xff' else b'\x00') if value is None else encode(value)
        return bytes(body)


# ------------------------------------------------------------------ T-SQL of 005 CLS_Bitacora_DAL
# What the log book's given SQL uses beyond the rules above: local variables and table variables
# (DECLARE, SET @x = ...), '+' on text and dates, CAST/CONVERT to date types (CONVERT style 103 is
# dd/mm/yyyy), LEFT/RIGHT, DATEADD/DATEDIFF, master..spt_values and sp_spaceused. Dates that these
# functions return are 'yyyy-mm-dd' at midnight and 'yyyy-mm-dd hh:mm:ss.fff' otherwise, so they
# compare as text with date literals.
DATE_TYPES = {'date', 'datetime', 'datetime2', 'smalldatetime'}
DATEPARTS = {'year': 'year', 'yy': 'year', 'yyyy': 'year', 'quarter': 'quarter', 'qq': 'quarter', 'q': 'quarter',
             'month': 'month', 'mm': 'month', 'm': 'month', 'day': 'day', 'dd': 'day', 'd': 'day', 'dayofyear': 'day',
             'dy': 'day', 'y': 'day', 'week': 'week', 'wk': 'week', 'ww': 'week', 'hour': 'hour', 'hh': 'hour',
             'minute': 'minute', 'mi': 'minute', 'n': 'minute', 'second': 'second', 'ss': 'second', 's': 'second'}
PLUS_STOPS = {'select', 'from', 'where', 'and', 'or', 'not', 'like', 'as', 'on', 'then', 'when', 'else', 'set',
              'values', 'between', 'in', 'is', 'by', 'group', 'order', 'having', 'join', 'left', 'right', 'inner',
              'outer', 'cross', 'full', 'union', 'all', 'except', 'intersect', 'into', 'exists', 'top', 'distinct',
              'return', 'print', 'escape', 'collate', 'asc', 'desc', 'with', 'declare', 'if', 'while', 'begin',
              'insert', 'update', 'delete', 'over', 'partition', 'case', 'end'}
TABLE_VARIABLES = set()                                 # '@name' of each DECLARE @name TABLE seen


def tds_datetime(value):
    """SQL date value (0 = 1900-01-01, text in ISO form) -> datetime."""
    if value is None:
        return None
    if isinstance(value, (int, float)):
        return datetime.datetime(1900, 1, 1) + datetime.timedelta(days=value)
    text = str(value).strip().replace('T', ' ')
    for fmt in ('%Y-%m-%d %H:%M:%S.%f', '%Y-%m-%d %H:%M:%S', '%Y-%m-%d %H:%M', '%Y-%m-%d', '%Y%m%d'):
        try:
            return datetime.datetime.strptime(text, fmt)
        except ValueError:
            pass
    raise ValueError('Conversion failed when converting date and/or time from character string.')


def tds_datetext(d):
    return None if d is None else d.strftime('%Y-%m-%d') if d.time() == datetime.time() else now_text(d)


def tds_cast(value, kind, style=None):
    if value is None:
        return None
    if style in (3, 103) and isinstance(value, str):                       # dd/mm/yyyy
        d = datetime.datetime.strptime(value.strip()[:10].strip(), '%d/%m/%Y')
    elif style in (1, 101) and isinstance(value, str):                     # mm/dd/yyyy
        d = datetime.datetime.strptime(value.strip()[:10].strip(), '%m/%d/%Y')
    else:
        d = tds_datetime(value)
    return tds_datetext(datetime.datetime(d.year, d.month, d.day) if kind == 'date' else d)


def tds_add(a, b):
    """T-SQL '+': numbers add, texts join, a date plus a number adds days."""
    if a is None or b is None:
        return None
    if isinstance(a, str) and isinstance(b, str) or isinstance(a, bytes) and isinstance(b, bytes):
        return a + b
    if not isinstance(a, str) and not isinstance(b, str):
        return a + b
    text, number = (a, b) if isinstance(a, str) else (b, a)
    if re.match(r'\d{4}-\d\d-\d\d([ T]\d\d:\d\d(:\d\d(\.\d+)?)?)?$', text.strip()):
        return tds_datetext(tds_datetime(text) + datetime.timedelta(days=number))
    try:
        return (float(text) if '.' in text else int(text)) + number
    except ValueError:
        raise ValueError("Conversion failed when converting the varchar value '%s' to data type int." % text)


def tds_dateadd(part, number, value):
    d, part, number = tds_datetime(value), DATEPARTS[part.lower()], int(number)
    if d is None:
        return None
    if part in ('year', 'quarter', 'month'):
        months = d.month - 1 + number * {'year': 12, 'quarter': 3, 'month': 1}[part]
        year, month = d.year + months // 12, months % 12 + 1
        last = (datetime.date(year + month // 12, month % 12 + 1, 1) - datetime.timedelta(days=1)).day
        return tds_datetext(d.replace(year=year, month=month, day=min(d.day, last)))
    seconds = {'week': 604800, 'day': 86400, 'hour': 3600, 'minute': 60, 'second': 1}[part]
    return tds_datetext(d + datetime.timedelta(seconds=number * seconds))


def tds_datediff(part, start, end):
    """Boundaries crossed between two dates, as SQL Server counts them."""
    a, b, part = tds_datetime(start), tds_datetime(end), DATEPARTS[part.lower()]
    if a is None or b is None:
        return None
    if part in ('year', 'quarter', 'month'):
        months = (b.year - a.year) * 12 + b.month - a.month
        return {'year': b.year - a.year, 'quarter': (b.year * 12 + b.month - 1) // 3 - (a.year * 12 + a.month - 1) // 3,
                'month': months}[part]
    days = (b.date() - a.date()).days
    if part == 'day':
        return days
    if part == 'week':
        return (days + (a.isoweekday() % 7)) // 7
    size = {'hour': 3600, 'minute': 60, 'second': 1}[part]
    base = datetime.datetime(1900, 1, 1)
    return int((b - base).total_seconds() // size - (a - base).total_seconds() // size)


SEQUENCES.update({('master', '.', '.', 'spt_values'):             # the numbers 0-2047 of type 'P'
                  "(WITH RECURSIVE tds_numbers(number) AS (SELECT 0 UNION ALL SELECT number + 1 FROM tds_numbers "
                  "WHERE number < 2047) SELECT 'P' AS type, number FROM tds_numbers)"})
RENAMES.update({'left': 'tds_left', 'right': 'tds_right'})
FUNCTIONS.update({
    'tds_left': (2, lambda s, n: None if s is None or n is None else str(s)[:max(0, int(n))]),
    'tds_right': (2, lambda s, n: None if s is None or n is None else str(s)[len(str(s)) - max(0, int(n)):]),
    'tds_add': (2, tds_add), 'tds_cast': (2, tds_cast), 'tds_convert': (-1, lambda kind, value, style=None: tds_cast(value, kind, style)),
    'dateadd': (3, tds_dateadd), 'datediff': (3, tds_datediff),
})


def _closing_case(toks, i, step):
    """Index of the END (step 1) or CASE (step -1) that pairs with toks[i]."""
    depth = 0
    while 0 <= i < len(toks):
        depth += (toks[i].key == ('case' if step == 1 else 'end')) - (toks[i].key == ('end' if step == 1 else 'case'))
        if depth == 0:
            return i
        i += step
    return i - step


def _opening(toks, j):
    """Index of the '(' that opens the ')' at toks[j]."""
    depth = 0
    for i in range(j, -1, -1):
        depth += (toks[i] == ')') - (toks[i] == '(')
        if depth == 0:
            return i
    return 0


def _stop(toks, i):
    t = toks[i]
    if t.kind == 'op':
        return t in (',', '=', '<', '>', '<=', '>=', '<>', '!=', '+', '(', ')', ';')
    return t.kind == 'word' and t.key in PLUS_STOPS and t.key not in ('case', 'end') \
        and not (i + 1 < len(toks) and toks[i + 1] == '(')


def bitacora_tokens(toks):
    """Token rules of this block, before rewrite(): table variables, date casts, CONVERT, date parts, '+'."""
    out, i = [], 0
    while i < len(toks):
        t = toks[i]
        nxt = toks[i + 1] if i + 1 < len(toks) else None
        if t.kind == 'var' and t.key in TABLE_VARIABLES:
            out.append(Tok('tds_tv_' + t.key[1:], 'word', t.pos))
        elif t.key == 'cast' and nxt == '(':
            end = matching(toks, i + 1)
            depth, cut = 0, None
            for k in range(i + 2, end):
                depth += (toks[k] == '(') - (toks[k] == ')')
                cut = k if depth == 0 and toks[k].key == 'as' else cut
            if cut is None or toks[cut + 1].key not in DATE_TYPES:
                out += toks[i:i + 2]
                i += 2
                continue
            out += [Tok('tds_cast', 'word'), Tok('(', 'op')] + bitacora_tokens(toks[i + 2:cut]) \
                + [Tok(',', 'op'), Tok("'%s'" % toks[cut + 1].key, 'str'), Tok(')', 'op')]
            i = end
        elif t.key == 'convert' and nxt == '(' and toks[i + 2].key in DATE_TYPES:
            out += [Tok('tds_convert', 'word'), Tok('(', 'op'), Tok("'%s'" % toks[i + 2].key, 'str')]
            i += 2
        elif t.key in ('dateadd', 'datediff') and nxt == '(' and toks[i + 2].key in DATEPARTS:
            out += [t, nxt, Tok("'%s'" % toks[i + 2].key, 'str')]
            i += 2
        else:
            out.append(t)
        i += 1
    i = 0
    while i < len(out):                                                   # leftmost '+' first: left-associative
        if out[i] != '+' or out[i].kind != 'op':
            i += 1
            continue
        j = i - 1                                                         # left operand: out[j + 1:i]
        while j >= 0 and out[j].key != 'case' and (out[j] == ')' or not _stop(out, j)):
            j = _opening(out, j) if out[j] == ')' else _closing_case(out, j, -1) if out[j].key == 'end' else j
            j -= 1
        k = i + 1                                                         # right operand: out[i + 1:k]
        while k < len(out) and out[k].key != 'end' and (out[k] == '(' or k == i + 1 and out[k] == '-' or not _stop(out, k)):
            k = matching(out, k) if out[k] == '(' else _closing_case(out, k, 1) if out[k].key == 'case' else k
            k += 1
        if j == i - 1 or k == i + 1:                                      # unary plus
            i += 1
            continue
        out[j + 1:k] = [Tok('tds_add', 'word'), Tok('(', 'op')] + out[j + 1:i] + [Tok(',', 'op')] + out[i + 1:k] + [Tok(')', 'op')]
    return out


_rewrite_tsql = rewrite
rewrite = lambda toks: _rewrite_tsql(bitacora_tokens(list(toks)))


def _declare(self, stmt, params, out, kind, sql):
    """DECLARE @a INT [= v], @b ... : variables of the batch; DECLARE @t TABLE (...): a TEMP table."""
    if len(stmt) > 2 and stmt[2].key == 'table':
        name = 'tds_tv_' + stmt[1].key[1:]
        TABLE_VARIABLES.add(stmt[1].key)
        self.db.execute('DROP TABLE IF EXISTS temp.%s' % name)
        ddl = _rewrite_tsql([Tok('create', 'word'), Tok('table', 'word'), Tok(name, 'word')] + stmt[3:])
        self.db.execute('CREATE TEMP TABLE' + ddl[len('create table'):])
        return
    cur = []
    for t in stmt[1:] + [Tok(',', 'op')]:
        if t == ',' and cur and (cur.count(Tok('(', 'op')) == cur.count(Tok(')', 'op'))):
            eq = next((n for n, x in enumerate(cur) if x == '='), None)
            params[cur[0].key[1:]] = self.db.execute('SELECT ' + rewrite(cur[eq + 1:]), self.bind(params)).fetchone()[0] \
                if eq else None
            cur = []
        else:
            cur.append(t)


def _set_variable(self, stmt, params, out, kind, sql):
    """SET @x = expression."""
    params[stmt[1].key[1:]] = self.db.execute('SELECT ' + rewrite(stmt[3:]), self.bind(params)).fetchone()[0]


def _sp_spaceused(self, named, positional, out):
    """Rows and pages of one table, in sp_spaceused's result set."""
    name = object_name((list(named.values()) + positional + [''])[0])
    if not self.db.execute('SELECT 1 FROM sys_tables WHERE name = ?', (name,)).fetchone():
        raise TSqlError("The object '%s' does not exist in database '%s' or is invalid for this operation."
                        % (name, self.dbname), 15009)
    rows = self.db.execute('SELECT COUNT(*) FROM "%s"' % name.replace('"', '')).fetchone()[0]
    try:
        data, index = self.db.execute(
            "SELECT COALESCE(SUM(CASE WHEN name = ?1 THEN pgsize END), 0), COALESCE(SUM(CASE WHEN name <> ?1 THEN pgsize END), 0)"
            " FROM dbstat WHERE name = ?1 OR name IN (SELECT name FROM sqlite_master WHERE type = 'index' AND tbl_name = ?1)",
            (name,)).fetchone()
    except sqlite3.Error:
        data = index = 0
    kb = lambda n: '%d KB' % (n // 1024)
    out += self.result_set([('name',), ('rows',), ('reserved',), ('data',), ('index_size',), ('unused',)],
                           [(name, str(rows).rjust(11), kb(data + index), kb(data), kb(index), '0 KB')]) + done(DONEINPROC, MORE | COUNT, 0xc1, 1)


BUILTIN_PROCEDURES = {'sp_spaceused': _sp_spaceused}
_call_procedure = Session.call


def _call_builtin(self, name, named, positional, out):
    builtin = BUILTIN_PROCEDURES.get(object_name(name).lower())
    return builtin(self, named, positional, out) if builtin else _call_procedure(self, name, named, positional, out)


Session.STATEMENTS = Session.STATEMENTS + [(r'DECLARE\b', 'declare'), (r'SET @\w+ =', 'set_variable')]
Session.declare, Session.set_variable, Session.call = _declare, _set_variable, _call_builtin

class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = daemon_threads = True


if __name__ == '__main__':
    ap = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    ap.add_argument('--port', type=int, default=14330)
    ap.add_argument('--host', default='127.0.0.1')
    ap.add_argument('--data', required=True, help='folder of the SQLite files, one per database')
    ap.add_argument('--verbose', action='store_true', help='print every statement batch to stderr')
    args = ap.parse_args()
    VERBOSE = args.verbose
    DATA = os.path.abspath(args.data)
    os.makedirs(DATA, exist_ok=True)
    with Server((args.host, args.port), Session) as server:
        print('SQL Server stand-in on %s:%d, data in %s' % (args.host, args.port, DATA), flush=True)
        server.serve_forever()
