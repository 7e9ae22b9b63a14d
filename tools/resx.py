#!/usr/bin/env python3
"""Writes the .resx files that the compiled code asks for, and lists them in each project.

- A strongly typed resource class (*.Designer.cs with `new ResourceManager("Name", ...)`) gets
  Name.resx beside it: each string with the text its doc comment gives ("Looks up a localized
  string similar to ..."; without one, the words of its key), each Bitmap or Icon as a blank
  placeholder.
- A form or control that builds a ComponentResourceManager(typeof(X)) gets X.resx beside it with
  exactly the keys that its code reads with resources.GetObject/GetString.
An existing .resx only gains the keys it lacks (hand-written entries stay); the project's
<ItemGroup Label="Resources"> is written anew from the files that compile.
Run from the checkout's top folder: python3 tools/resx.py
"""
import base64, fnmatch, glob, html, os, re, struct, sys, zlib

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
BS = chr(92)


def png(size=16):
    raw = b''.join(b'\0' + b'\0\0\0\0' * size for _ in range(size))
    def chunk(kind, data):
        return struct.pack('>I', len(data)) + kind + data + struct.pack('>I', zlib.crc32(kind + data))
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', size, size, 8, 6, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(raw)) + chunk(b'IEND', b''))


def ico(size=16):
    header = struct.pack('<IiiHHIIiiII', 40, size, size * 2, 1, 32, 0, 0, 0, 0, 0, 0)
    body = header + b'\0\0\0\0' * size * size + b'\0\0\0\0' * size
    return struct.pack('<HHH', 0, 1, 1) + struct.pack('<BBBBHHII', size, size, 0, 0, 1, 32, len(body), 22) + body


def imagelist(count, size=16):
    """BinaryFormatter payload of an ImageListStreamer holding `count` blank size x size images."""
    def lps(text):
        b, n, out = text.encode(), len(text.encode()), bytearray()
        while True:
            out.append((n & 0x7f) | (0x80 if n >> 7 else 0))
            n >>= 7
            if not n:
                return bytes(out) + b
    w = max(count, 1) * size
    bmp = b'BM' + struct.pack('<IHHI', 54 + w * size * 4, 0, 0, 54) + struct.pack('<IiiHHIIiiII', 40, w, size, 1, 32, 0, 0, 0, 0, 0, 0) + bytes(w * size * 4)
    raw = struct.pack('<HHHHHHHIH4h', 0x4c49, 0x101, count, count, 4, size, size, 0xFFFFFFFF, 0x21, -1, -1, -1, -1) + bmp
    data, i = bytearray(b'MSFt'), 0
    while i < len(raw):  # run-length pairs (count, byte)
        j = i
        while j < len(raw) and j - i < 255 and raw[j] == raw[i]:
            j += 1
        data += bytes((j - i, raw[i]))
        i = j
    asm = 'System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089'
    return base64.b64encode(b'\x00' + struct.pack('<iiii', 1, -1, 1, 0) + b'\x0c' + struct.pack('<i', 2) + lps(asm)
                            + b'\x05' + struct.pack('<i', 1) + lps('System.Windows.Forms.ImageListStreamer') + struct.pack('<i', 1)
                            + lps('Data') + b'\x07\x02' + struct.pack('<i', 2) + b'\x09' + struct.pack('<i', 3)
                            + b'\x0f' + struct.pack('<ii', 3, len(data)) + b'\x02' + bytes(data) + b'\x0b').decode()


BLANK = {'bitmap': base64.b64encode(png()).decode(), 'icon': base64.b64encode(ico()).decode()}
HEAD = '''<?xml version="1.0" encoding="utf-8"?>
<root>
  <resheader name="resmimetype"><value>text/microsoft-resx</value></resheader>
  <resheader name="version"><value>2.0</value></resheader>
  <resheader name="reader"><value>System.Resources.ResXResourceReader, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value></resheader>
  <resheader name="writer"><value>System.Resources.ResXResourceWriter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value></resheader>
'''
TYPES = {
    'bitmap': 'System.Drawing.Bitmap, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a',
    'icon': 'System.Drawing.Icon, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a',
}


def entry(name, kind, value=''):
    n = html.escape(name, quote=True)
    if kind == 'string':
        return f'  <data name="{n}" xml:space="preserve"><value>{html.escape(value, quote=False)}</value></data>\n'
    if kind == 'imagelist':
        return (f'  <data name="{n}" mimetype="application/x-microsoft.net.object.binary.base64">'
                f'<value>{imagelist(value)}</value></data>\n')
    if kind == 'bool':
        return f'  <data name="{n}" type="System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"><value>False</value></data>\n'
    return (f'  <data name="{n}" type="{TYPES[kind]}" mimetype="application/x-microsoft.net.object.bytearray.base64">'
            f'<value>{BLANK[kind]}</value></data>\n')


PROP = re.compile(r'((?:[ \t]*///.*\n)*)[ \t]*(?:public|internal)\s+static\s+([\w\.\[\]]+)\s+(\w+)\s*\{\s*get\s*\{\s*'
                  r'(?://[^\n]*\n\s*)*(?:return\s+)?(?:object\s+obj\s*=\s*)?ResourceManager\.(GetString|GetObject)\("([^"]+)"')


def words(key):
    """The plainest text a key's name implies, for a key that no comment gives a text for."""
    text = re.sub(r'(?<=[a-z0-9])(?=[A-Z])|_+', ' ', key).strip()
    return text[:1].upper() + text[1:]


def designer_entries(text):
    out = []
    for doc, typ, _, call, key in PROP.findall(text):
        if call == 'GetString':
            lines = [l.strip()[3:] for l in doc.splitlines()]
            lines = [l for l in lines if l.strip() not in ('<summary>', '</summary>')]
            value = '\n'.join(lines).strip()
            value = re.sub(r'^Looks up a localized string similar to\s*', '', value)
            value = html.unescape(value)
            if value.endswith('.'):
                value = value[:-1]
            value = re.sub(r' \[rest of string was truncated\]";$', '', value)
            if not doc.strip():
                value = words(key)
            out.append((key, 'string', value))
        elif typ.endswith('Bitmap') or typ.endswith('Image'):
            out.append((key, 'bitmap', ''))
        elif typ.endswith('Icon'):
            out.append((key, 'icon', ''))
    return out


def form_entries(text):
    out = []
    for cast, key in re.findall(r'\(\(?\s*([\w\.]+)\s*\)\s*\(?\s*resources\.GetObject\("([^"]+)"\)', text):
        kind = {'bool': 'bool', 'Boolean': 'bool'}.get(cast.split('.')[-1])
        if cast.split('.')[-1] == 'ImageListStreamer':
            # one blank image a key that the form names, so Images.SetKeyName(i, ...) finds it
            owner = re.escape(key.rsplit('.', 1)[0])
            kind, count = 'imagelist', max([int(i) + 1 for i in re.findall(owner + r'\.Images\.SetKeyName\((\d+)', text)] or [0])
            out.append((key, kind, count))
            continue
        if cast.split('.')[-1] in ('Image', 'Bitmap'):
            kind = 'bitmap'
        elif cast.split('.')[-1] == 'Icon':
            kind = 'icon'
        if kind:
            out.append((key, kind, ''))
    for key in re.findall(r'resources\.GetString\("([^"]+)"\)', text):
        name = key.split('.')[0]
        prop = key.split('.', 1)[1] if '.' in key else key
        out.append((key, 'string', name if prop.startswith('Items') else ''))
    return out


def namespace_of(text, cls):
    best = None
    for m in re.finditer(r'^\s*namespace\s+([\w\.]+)', text, re.M):
        if m.start() < text.find('class ' + cls) or best is None:
            best = m.group(1)
    return best


def project_of(path):
    """The folder of the project that a file under projects/ belongs to."""
    return os.path.join(ROOT, 'projects', os.path.relpath(path, os.path.join(ROOT, 'projects')).split(os.sep)[0])


def compiled_files(proj):
    text = open(proj, encoding='utf-8').read()
    pd = os.path.dirname(proj)
    files = set()
    for inc, exc in re.findall(r'<Compile Include="([^"]+)"(?:\s+Exclude="([^"]*)")?', text):
        pattern = os.path.normpath(os.path.join(pd, inc.replace(BS, '/')))
        skip = [os.path.normpath(os.path.join(pd, e.replace(BS, '/'))) for e in exc.split(';') if e]
        files.update(f for f in map(os.path.normpath, glob.glob(pattern, recursive=True))
                     if not any(fnmatch.fnmatch(f, s) for s in skip))
    for rem in re.findall(r'<Compile Remove="([^"]+)"', text):
        files.discard(os.path.normpath(os.path.join(pd, rem.replace(BS, '/'))))
    return text, pd, sorted(files)


def main():
    for proj in sorted(glob.glob(os.path.join(ROOT, 'projects', '*', '*.csproj'))):
        text, pd, files = compiled_files(proj)
        resources = {}
        for f in files:
            src = open(f, encoding='utf-8-sig', errors='replace').read()
            folder = os.path.dirname(f)
            m = re.search(r'new\s+(?:global::)?(?:System\.Resources\.)?ResourceManager\("([\w\.]+)",\s*typeof\((\w+)\)', src)
            if m:
                cls = m.group(2)
                resources[os.path.join(folder, cls + '.resx')] = (m.group(1), designer_entries(src))
            for cls in set(re.findall(r'ComponentResourceManager\(\s*typeof\s*\(\s*(?:global::)?(?:[\w\.]+\.)?(\w+)\s*\)\s*\)', src)):
                ns = namespace_of(src, cls)
                name = (ns + '.' if ns else '') + cls
                path = os.path.join(folder, cls + '.resx')
                old = resources.get(path, (name, []))[1]
                resources[path] = (name, old + form_entries(src))
        for f in files:
            # the other parts of a partial resource class (Strings.BcrToError.Designer.cs ...) hold more keys
            src = open(f, encoding='utf-8-sig', errors='replace').read()
            m = re.search(r'partial\s+class\s+(\w+)', src)
            path = m and os.path.join(os.path.dirname(f), m.group(1) + '.resx')
            if m and path in resources and 'ResourceManager.GetString(' in src and not re.search(r'new\s+(?:global::)?(?:System\.Resources\.)?ResourceManager\(', src):
                resources[path] = (resources[path][0], resources[path][1] + designer_entries(src))
        for path, (name, entries) in resources.items():
            old = open(path, encoding='utf-8').read() if os.path.exists(path) else HEAD + '</root>\n'
            seen, body = set(html.unescape(n) for n in re.findall(r'<data name="([^"]*)"', old)), []
            for key, kind, value in entries:
                if key not in seen:
                    seen.add(key)
                    body.append(entry(key, kind, value))
            if body or not os.path.exists(path):
                at = old.rindex('</root>')
                with open(path, 'w', encoding='utf-8', newline='\n') as fh:
                    fh.write(old[:at] + ''.join(body) + old[at:])
        items = ''.join(f'    <EmbeddedResource Include="{os.path.relpath(p, pd).replace("/", BS)}" ManifestResourceName="{n}" />\n'
                        for p, (n, _) in sorted(resources.items()))
        block = f'  <ItemGroup Label="Resources">\n{items}  </ItemGroup>\n'
        if '<ItemGroup Label="Resources">' in text:
            text = re.sub(r'  <ItemGroup Label="Resources">\n.*?  </ItemGroup>\n', lambda _: block, text, flags=re.S)
        elif items:
            text = text.replace('  <!-- Left out:', block + '  <!-- Left out:')
        with open(proj, 'w', encoding='utf-8', newline='\n') as fh:
            fh.write(text)


# --layout: texts and a plain layout for the forms whose InitializeComponent reads them with ApplyResources
TEXTED = {'Label', 'LinkLabel', 'Button', 'CheckBox', 'RadioButton', 'GroupBox', 'TabPage', 'ColumnHeader',
          'ToolStripMenuItem', 'ToolStripButton', 'ToolStripLabel', 'ToolStripStatusLabel', 'ToolStripSplitButton',
          'ToolStripDropDownButton', 'DataGridViewTextBoxColumn', 'DataGridViewCheckBoxColumn', 'DataGridViewImageColumn'}
SIZES = {'Label': (0, 20), 'LinkLabel': (0, 20), 'Button': (75, 23), 'CheckBox': (0, 24), 'RadioButton': (0, 24),
         'TextBox': (120, 20), 'MaskedTextBox': (120, 20), 'NumericUpDown': (80, 20), 'DomainUpDown': (80, 20),
         'ComboBox': (121, 21), 'DateTimePicker': (200, 20), 'ProgressBar': (200, 23), 'TrackBar': (200, 45),
         'ListBox': (200, 95), 'CheckedListBox': (200, 94), 'PictureBox': (100, 50), 'RichTextBox': (300, 100),
         'ListView': (300, 150), 'TreeView': (200, 150), 'DataGridView': (400, 150), 'PropertyGrid': (300, 200),
         'WebBrowser': (400, 250), 'MonthCalendar': (227, 162)}
CONTAINERS = {'GroupBox', 'Panel', 'TabPage', 'SplitterPanel', 'ToolStripContentPanel'}
STRIPS = {'ToolStrip': 'Top', 'MenuStrip': 'Top', 'StatusStrip': 'Bottom'}
NOLAYOUT = {'ToolTip', 'ErrorProvider', 'ImageList', 'Timer', 'HelpProvider', 'ContextMenuStrip', 'OpenFileDialog',
            'SaveFileDialog', 'FolderBrowserDialog', 'PrintDialog', 'PrintPreviewDialog', 'PrintDocument', 'ColorDialog',
            'FontDialog', 'BindingSource', 'BackgroundWorker', 'NotifyIcon', 'ColumnHeader', 'ToolStripSeparator',
            'DataGridViewCellStyle'}
PREFIXES = {'btn', 'bt', 'button', 'lbl', 'lb', 'label', 'cb', 'chk', 'ckb', 'cbx', 'check', 'checkbox', 'rb', 'rdo',
            'radio', 'radiobutton', 'gb', 'grp', 'group', 'groupbox', 'tb', 'txt', 'textbox', 'tp', 'tab', 'tabpage',
            'tsmi', 'mi', 'menuitem', 'toolstripmenuitem', 'toolstripbutton', 'tsb', 'tsl', 'col', 'ch', 'columnheader',
            'lnk', 'link', 'linklabel', 'pnl', 'panel', 'cmd'}
SUFFIXES = {'button', 'btn', 'label', 'lbl', 'box', 'group', 'grp', 'gb', 'check', 'radio', 'page', 'panel', 'pnl',
            'item', 'menu', 'strip', 'tool', 'column', 'col', 'header', 'link', 'cb', 'tb', 'chk', 'rb', 'text', 'txt', 'tab'}
BOXED = {'GroupBox': (6, 19, 6, 6), 'TabPage': (6, 6, 6, 6), 'Panel': (3, 3, 3, 3), 'SplitterPanel': (3, 3, 3, 3),
         'FlowLayoutPanel': (3, 3, 3, 3), 'TableLayoutPanel': (3, 3, 3, 3)}
INPUTS = {'TextBox', 'MaskedTextBox', 'NumericUpDown', 'DomainUpDown', 'ComboBox', 'DateTimePicker'}
KNOWN = TEXTED | set(SIZES) | CONTAINERS | set(STRIPS) | NOLAYOUT | {'TabControl', 'SplitContainer', 'FlowLayoutPanel', 'TableLayoutPanel'}
GAP, COLUMN = 6, 560


def readable(name):
    """'mArmHomeButton' -> 'Arm home', 'labelFlowRate' -> 'Flow rate': the name without prefixes and type words."""
    name = re.sub(r'^(m_|_+|m(?=[A-Z]))', '', name)
    name = re.sub(r'^(lbl|btn|txt|chk)(?=[a-z]{3})', '', name)
    parts = re.findall(r'[A-Z]+(?![a-z])|[A-Z]?[a-z]+|\d+', name)
    kept = parts
    for n in (4, 3, 2, 1):  # a type's name before the words: btnStart, checkBoxAuto, toolStripMenuItemOpen
        if len(parts) > n and (parts[0].islower() or n == 1 and parts[0].lower() in ('tab', 'panel')) and ''.join(parts[:n]).lower() in PREFIXES:
            kept = parts[n:]
            break
    while len(kept) > 1 and kept[-1].lower() in SUFFIXES:  # and after them: mArmHomeButton, StatusGroupBox
        kept = kept[:-1]
    if not any(p[0].isalpha() for p in kept):
        kept = parts
    text = ' '.join(p if p.isupper() and len(p) > 1 else p.lower() for p in kept)
    return text[:1].upper() + text[1:]


def method_body(src, start):
    i = src.index('{', start)
    depth = 0
    for j in range(i, len(src)):
        depth += {'{': 1, '}': -1}.get(src[j], 0)
        if depth == 0:
            return src[i + 1:j]
    return src[i + 1:]


def parse_form(src, cls):
    """The InitializeComponent after `ComponentResourceManager(typeof(cls))`: types, tree, keys, what code sets."""
    m = re.search(r'ComponentResourceManager\(\s*typeof\s*\(\s*(?:global::)?(?:[\w\.]+\.)?' + cls + r'\s*\)\s*\)', src)
    start = max([d.end() for d in re.finditer(r'void\s+\w+\s*\(\s*\)', src) if d.end() < m.start()] or [m.start()])
    body = method_body(src, start)
    name = lambda s: '$this' if s.strip() in ('this', '') else re.sub(r'^this\.', '', s.strip())
    types = {}
    for n, t in re.findall(r'(?:this\.)?(\w+)\s*=\s*new\s+(?:global::)?([\w\.]+)\s*\(', body):
        types.setdefault(n, t.split('.')[-1])
    for t, n in re.findall(r'^\s*(?:(?:private|protected|public|internal)\s+)*(?:global::)?([\w\.]+)\s+(\w+)\s*;', src, re.M):
        types.setdefault(n, t.split('.')[-1])
    for n, t in types.items():  # a control of the program's own class lays out as the kind it derives from
        DECLARED[(cls, n)] = t
        while t not in KNOWN and t in BASES and BASES[t] != t and not (n != '$this' and t in FORMS):
            t = BASES[t]
        named = [k for k in TEXTED | INPUTS if types[n].endswith(k) and not k.startswith('ToolStrip')]
        types[n] = t if t in KNOWN else max(named, key=len) if named else types[n]  # or as the kind its name ends in
    types['$this'] = 'Form' if is_form(cls) else 'UserControl'
    keys = {name(c): k for c, k in re.findall(r'resources\.ApplyResources\(\s*([\w\.]+)\s*,\s*"([^"]+)"\s*\)', body)}
    sets = {}
    for c, p, v in re.findall(r'^\s*(this(?:\.\w+)?|\w+)\.(\w+)\s*=\s*(.*?);\s*$', body, re.M):
        sets[(name(c), p)] = v
    children, cells = {}, {}
    for p, c, rest in re.findall(r'^\s*(?:((?:this|\w+)(?:\.\w+)*?)\.)?(?:Controls|TabPages)\.Add\(\s*([\w\.]+)\s*(,[^)]*)?\)', body, re.M):
        children.setdefault(name(p), []).append(name(c))
        if rest:
            cells[name(c)] = tuple(int(x) for x in re.findall(r'\d+', rest)[:2])
    for p, cs in re.findall(r'^\s*(?:((?:this|\w+)(?:\.\w+)*?)\.)?(?:Controls|TabPages|Items|DropDownItems|Columns)\.AddRange\(\s*new\s+[^{]*\{([^}]*)\}', body, re.M):
        children.setdefault(name(p), []).extend(name(c) for c in cs.split(',') if re.fullmatch(r'\s*(this\.)?\w+\s*', c))
    for p, c in re.findall(r'^\s*((?:this|\w+)(?:\.\w+)*?)\.(?:Items|DropDownItems|Columns)\.Add\(\s*(this\.\w+|\w+)\s*\)', body, re.M):
        children.setdefault(name(p), []).append(name(c))
    breaks = {name(c) for c in re.findall(r'\.SetFlowBreak\(\s*([\w\.]+)\s*,\s*true\s*\)', body)}
    for p in list(children):
        if p.endswith('.Panel1') or p.endswith('.Panel2'):
            types[p] = 'SplitterPanel'
            children.setdefault(p.rsplit('.', 1)[0], []).append(p)
    return types, keys, sets, children, cells, breaks, moves(body)


def moves(code):
    """The z-order moves the code makes, in order: (parent, child, to the front)."""
    name = lambda s: '$this' if s.strip() in ('this', '') else re.sub(r'^this\.', '', s.strip())
    found = [(m.start(), name(m.group(1) or ''), name(m.group(2)), True)
             for m in re.finditer(r'(?<![\w.])((?:this\.)?\w+(?:\.Panel[12])?)?\.?Controls\.SetChildIndex\(\s*([\w\.]+)\s*,\s*0\s*\)', code)]
    found += [(m.start(), None, name(m.group(1)), m.group(2) == 'Bring')
              for m in re.finditer(r'(?<![\w.])((?:this\.)?\w+)\.(Bring|Send)To(?:Front|Back)\(\)', code)]
    return [f[1:] for f in sorted(found)]


BASES, FORMS, CODE, FULL, DECLARED, STRINGS = {}, set(), {}, {}, {}, {}


def is_form(cls, seen=()):
    base = BASES.get(cls)
    if base is None or cls in seen:
        return False
    return base in ('Form', 'Dialog') or base.endswith('Form') and base not in BASES or is_form(base, seen + (cls,))


def point(v):
    n = [int(float(x)) for x in re.findall(r'-?\d+(?:\.\d+)?', v)]
    return tuple(n[-2:]) if len(n) >= 2 else None


def member(n):
    return r'(?<![\w.])(?:this\.)?' + re.escape(n)


def starts_off(code, n, prop):
    """True where the class's own code only ever switches the control's Visible (Show) or Enabled on:
    it expects the control to start hidden or disabled."""
    values = re.findall(member(n) + r'\.' + prop + r'\s*=(?!=)\s*([^;]+);', code)
    on = prop == 'Visible' and re.search(member(n) + r'\.Show\(\s*\)', code)
    off = prop == 'Visible' and re.search(member(n) + r'\.Hide\(\s*\)', code)
    return bool((values or on) and not off and all(v.strip() == 'true' for v in values))


def sizes_itself(code):
    return re.search(r'(?<![\w.])(?:this\.|base\.)?(?:Height|Width|Size|ClientSize)\s*=(?!=)|override\s+(?:System\.Drawing\.)?Size\s+DefaultSize', code)


FILLS = {'ListView', 'DataGridView', 'TreeView', 'RichTextBox', 'ListBox', 'CheckedListBox', 'PropertyGrid', 'WebBrowser',
         'TabControl', 'SplitContainer'}
PANELS = {'Panel', 'GroupBox', 'FlowLayoutPanel', 'TableLayoutPanel', 'TabPage', 'SplitterPanel'}
PADS = {'GroupBox': (3, 16, 3, 3), 'TabPage': (3, 3, 3, 3)}  # where docked children start
HINTS = [('Fill', {'fill'}), ('Top', {'top'}), ('Bottom', {'bottom'}), ('Left', {'left', 'icon'}), ('Right', {'right'}),
         ('Top', {'header', 'head', 'title', 'caption'}), ('Bottom', {'footer', 'button', 'buttons', 'status'})]
STRETCHED = 'Top, Bottom, Left, Right'


class Layout:
    def __init__(self, forms):
        self.forms, self.done, self.placed = forms, {}, {}

    def nearest(self, cls, near):
        return max(self.forms[cls], key=lambda f: len(os.path.commonprefix([f[0], near])))

    def form_size(self, cls, depth, near):
        """The size a form or control needs for its children (its own layout, memoized); of a class
        that two parts hold, the one nearest to the form that uses it. None where it keeps its own size."""
        if cls not in self.forms or depth >= 8:
            return None
        path, parsed = self.nearest(cls, near)
        if path not in self.done:
            self.done[path] = None
            self.done[path] = self.lay(cls, path, parsed, depth)[0]
        return self.done[path]

    def merged(self, cls, path, parsed, depth=0):
        """A derived form's tree on top of its base form's: the base's controls and what the derived code adds."""
        base = BASES.get(cls)
        if base not in self.forms or base == cls or depth >= 8:
            return parsed
        btypes, bkeys, bsets, bchildren, bcells, bbreaks, bmoves = self.merged(base, *self.nearest(base, path), depth + 1)
        types, keys, sets, children, cells, breaks, moved = parsed
        kids = {p: list(cs) for p, cs in bchildren.items()}
        for p, cs in children.items():
            kids.setdefault(p, []).extend(c for c in cs if c not in kids[p])
        sets = {**bsets, **sets}
        self.form_size(base, depth + 1, path)
        for c, props in self.placed.get(self.nearest(base, path)[0], {}).items():
            if c not in keys and c != '$this':  # where the base form put what the derived one leaves alone
                for p in ('Location', 'Size', 'Dock'):
                    if p in props:
                        sets.setdefault((c, p), str(props[p]))
        return ({**btypes, **types, '$this': types['$this']}, {**bkeys, **keys}, sets, kids,
                {**bcells, **cells}, bbreaks | breaks, bmoves + moved)

    def lay(self, cls, path, parsed, depth=0):
        own_keys = parsed[1]
        types, keys, sets, children, cells, breaks, moved = self.merged(cls, path, parsed)
        code = CODE.get((os.path.dirname(path), cls), '')
        children = {p: list(cs) for p, cs in children.items()}
        for p, k, front in moved + moves(code):  # the z-order as the code leaves it (index 0 in front)
            p = p or next((q for q, cs in children.items() if k in cs), None)
            if p:
                cs = children.setdefault(p, [])
                if k in cs:
                    cs.remove(k)
                cs.insert(0, k) if front else cs.append(k)
        out, memo, plans = {}, {}, {}

        def kind(c):
            return types.get(c, '')

        def custom(c):
            return kind(c) not in KNOWN

        def strip(c):
            return kind(c) in STRIPS

        def multiline(c):  # also a text box that takes Return or scrolls
            return kind(c) == 'TextBox' and ('true' in sets.get((c, 'Multiline'), sets.get((c, 'AcceptsReturn'), ''))
                                             or 'None' not in sets.get((c, 'ScrollBars'), 'None'))

        def kids(c):
            ks = [k for k in children.get(c, []) if kind(k) not in NOLAYOUT and (kind(k) == 'DataGridView' or not kind(k).startswith('DataGridView'))
                  and (strip(k) or not kind(k).startswith('ToolStrip'))]
            return ks if kind(c) in ('FlowLayoutPanel', 'TableLayoutPanel', 'TabControl') else ks[::-1]

        def moved_by_code(c, side):
            return re.search(member(c) + r'\.(?:' + side + r'|Location|Bounds)\s*=(?!=)|' + member(c) + r'\.SetBounds\(', code)

        def filled(c):  # a container that the code fills
            return re.search(member(c) + r'\.(?:Controls|TabPages)\.(?:Add|AddRange)\(|\.Parent\s*=\s*' + member(c) + r'\b', code)

        def inner(c):
            return bool(kids(c)) or kind(c) in PANELS | {'TabControl', 'SplitContainer'}

        def big(c):  # a list, grid or text area, the panel holding one or that the code fills
            t, chain = kind(c), [DECLARED.get((cls, c))]
            while chain[-1] in BASES and len(chain) < 8:
                chain.append(BASES[chain[-1]])
            if any('RecreateHandle()' in FULL.get(b, '') for b in chain):
                return False  # it makes its window anew whenever it is resized: it keeps its size
            if t in FILLS or multiline(c):
                return True
            return (t in PANELS or custom(c) and kids(c)) and (any(big(k) for k in kids(c)) or not kids(c) and bool(filled(c)))

        def hint(c, parent):
            siblings = len(kids(parent))
            if kind(parent) in ('FlowLayoutPanel', 'TableLayoutPanel') or not (kind(c) in ('Panel', 'FlowLayoutPanel', 'TableLayoutPanel') or custom(c)):
                return None
            ks = kids(c)
            if ks and all(strip(k) for k in ks):
                return STRIPS[kind(ks[0])]
            if ks and all(kind(k) == 'Button' for k in ks):
                return 'Bottom'  # a bar of buttons
            words = {w.lower() for w in re.findall(r'[A-Z]?[a-z]+|[A-Z]+(?![a-z])', c)}
            hinted = next((dock for dock, ws in HINTS if ws & words), None)
            if not hinted and siblings <= 2 and moved_by_code(c, 'Width') and not moved_by_code(c, 'Height'):
                return 'Left'  # the code gives it its width, the other one takes the rest
            if not hinted and siblings <= 2 and moved_by_code(c, 'Height') and not moved_by_code(c, 'Width'):
                return 'Top'
            return hinted

        def plan(c):
            """How c's children dock: as the code docks them, strips at their edge, a panel by its name's
            side, the one child left undocked filling the rest; the others stacked."""
            if c in plans:
                return plans[c]
            ks, docks = kids(c), {}
            for k in ks:
                d = sets.get((k, 'Dock'), '').split('.')[-1].strip()
                if kind(c) in ('FlowLayoutPanel', 'TableLayoutPanel', 'TabControl', 'SplitContainer'):
                    docks[k] = None
                elif d:
                    docks[k] = None if d == 'None' else d
                else:
                    docks[k] = STRIPS[kind(k)] if strip(k) else hint(k, c)
            loose = [k for k in ks if not docks[k]]
            for k in ks:  # a Fill is laid out last and leaves nothing undocked
                if docks[k] == 'Fill' and (k, 'Dock') not in sets and (k != ks[-1] or loose):
                    docks[k] = None
            loose = [k for k in ks if not docks[k]]
            if 'Fill' not in docks.values() and len(loose) == 1 and loose[0] == ks[-1] and not (
                    kind(loose[0]) in SIZES and kind(loose[0]) not in FILLS and not multiline(loose[0])):
                docks[loose[0]] = 'Fill'
            plans[c] = docks
            return docks

        def text_of(c):  # the longest text the code gives it from a resource, else its name made readable
            given = [STRINGS.get((project_of(path), k), '') for k in re.findall(
                member(c) + r'\.Text\s*=\s*(?:[\w\.]+\.)?(?:Strings|Resources)\.(\w+)\s*;', code)]
            return max(given, key=len) if any(given) else readable(keys.get(c, c))

        def own(c):
            """The outer size c needs."""
            if c in memo:
                return memo[c]
            memo[c] = (200, 100)
            t = kind(c)
            given = point(sets.get((c, 'Size'), '')) or point(sets.get((c, 'ClientSize'), ''))
            if given:
                size = given
            elif strip(c):
                size = (200, 22 if STRIPS[t] == 'Bottom' else 25)
            elif kids(c) and t not in SIZES:
                size = measure(c)
            elif t in PANELS | {'TabControl', 'SplitContainer'}:
                size = (200, 100) if filled(c) or t != 'Panel' or re.search(member(c) + r'\b', code) else (10, 10)
            elif custom(c):
                size = self.form_size(t, depth + 1, path) if t in self.forms and t != cls else None
                reach = [int(v) + 80 for p, v in ((p, v) for (k, p), v in sets.items() if k == c)
                         if re.search(r'(Left|Width)$', p) and re.fullmatch(r'\s*\d+\s*', v)]
                if size and reach:  # as far as the positions the form gives its parts
                    size = (max([size[0]] + reach), size[1])
                if not size and sizes_itself(CODE.get(t, '')):
                    size = (300, 60)
                elif not size and not re.search(r'Controls\.Add|OnPaint|\.Paint\s*\+=', FULL.get(t, '')) and \
                        BASES.get(t) in ('UserControl', 'Control', 'ContainerControl'):
                    size = (10, 10)  # it shows nothing of its own
                elif not size:
                    size = (120, 20) if re.search(r'(Box|Edit|UpDown)$', t) else (300, 30) if 'Header' in t else (300, 150)
            else:
                w, h = SIZES.get(t, (300, 150))
                if t in ('Label', 'LinkLabel'):
                    w = max(40, 7 * len(text_of(c)) + 8)
                elif t in ('CheckBox', 'RadioButton'):
                    w = max(60, 7 * len(text_of(c)) + 24)
                elif t == 'Button':
                    w = max(75, 7 * len(text_of(c)) + 16)
                elif multiline(c):
                    w, h = 300, 100
                size = (w, h)
            memo[c] = size
            return size

        def stack(c, ks, area=None):
            """Children stacked top to bottom (in columns when long), a label's input beside it; in a given
            area the big ones (lists, grids, their panels) take its width and the last one the rest of its height."""
            left, top, right, bottom = BOXED.get(kind(c), (12, 12, 12, 12))
            fixed = [k for k in ks if point(sets.get((k, 'Location'), ''))]
            y0 = max([point(sets[(k, 'Location')])[1] + own(k)[1] + GAP for k in fixed] + [top])
            x, y, colw, width, height, label, columns, place = left, y0, 0, left, y0, None, 1, {}
            # buttons side by side; so are the controls whose height on the screen the code sets itself
            row = ks if not fixed and (len(ks) > 1 and all(kind(k) == 'Button' for k in ks) or in_row) else [
                k for k in ks if k not in fixed and moved_by_code(k, 'Top')]
            row.sort(key=lambda k: 0 if 'Left' in k else 2 if 'Right' in k else 1)
            for k in row:
                place[k] = (x, y0) + own(k)
                x += own(k)[0] + GAP
                width, height = max(width, x), max(height, y0 + own(k)[1] + GAP)
            if row == ks:
                return (width - GAP + right, height - GAP + bottom), place, {}
            x, y = left, height
            for k in (k for k in ks if k not in row):
                w, h = own(k)
                if k in fixed:
                    lx, ly = point(sets[(k, 'Location')])
                    place[k] = (lx, ly, w, h)
                    width, height = max(width, lx + w + GAP), max(height, ly + h + GAP)
                    continue
                # an input beside the label before it, unless the code moves one of them sideways
                if label and kind(k) in INPUTS and not multiline(k) and label[2] + GAP + w <= 400 and not moved_by_code(k, 'Left'):
                    lx, ly, lw = label  # an input beside the label before it
                    place[k] = (lx + lw + GAP, ly, w, h)
                    y = max(y, ly + h + GAP)
                    colw = max(colw, lw + GAP + w)
                    width, height, label = max(width, lx + lw + GAP + w + GAP), max(height, y), None
                    continue
                if y + h > COLUMN and y > y0:
                    x, y, colw, columns = x + colw + 12, y0, 0, columns + 1
                place[k] = (x, y, w, h)
                label = (x, y, w) if kind(k) == 'Label' and not moved_by_code(k, 'Left') else None
                y += h + GAP
                colw = max(colw, w)
                width, height = max(width, x + w + GAP), max(height, y)
            need, anchors = (width - GAP + right, height - GAP + bottom), {}
            bigs = [k for k in ks if big(k) and place[k][0] == left and k not in row] if area and columns == 1 and not fixed else []
            if bigs:
                extra = max(0, area[1] - need[1])
                for k in bigs:
                    x, y, w, h = place[k]
                    place[k] = (x, y, max(w, area[0] - left - right), h + extra * (k == bigs[-1]))
                    anchors[k] = STRETCHED if k == bigs[-1] else 'Top, Left, Right'
                for k in ks[ks.index(bigs[-1]) + 1:]:
                    x, y, w, h = place[k]
                    place[k], anchors[k] = (x, y + extra, w, h), 'Bottom, Left'
            return need, place, anchors

        def measure(c):
            """The client size c needs for its children."""
            t, ks = kind(c), kids(c)
            if t == 'TabControl':
                pages = [own(k) for k in ks] or [(200, 100)]
                return max(p[0] for p in pages) + 8, max(p[1] for p in pages) + 26
            if t == 'SplitContainer':
                a = [own(p) if kids(p) else (100, 100) for p in (c + '.Panel1', c + '.Panel2')]
                if 'Horizontal' in sets.get((c, 'Orientation'), ''):
                    return max(a[0][0], a[1][0]), a[0][1] + a[1][1] + 4
                return a[0][0] + a[1][0] + 4, max(a[0][1], a[1][1])
            if t in ('FlowLayoutPanel', 'TableLayoutPanel'):
                return flow(c)[0]
            docks = plan(c)
            loose = [k for k in ks if not docks[k]]
            w, h = stack(c, loose)[0] if loose else (0, 0)
            for k in ks[::-1]:  # from the front
                d, (kw, kh) = docks[k], own(k)
                if d == 'Fill':
                    w, h = max(w, kw), max(h, kh)
                elif d in ('Top', 'Bottom'):
                    w, h = max(w, kw), h + kh
                elif d in ('Left', 'Right'):
                    w, h = w + kw, max(h, kh)
            pl, pt, pr, pb = PADS.get(t, (0, 0, 0, 0))
            return w + pl + pr, h + pt + pb

        def flow(c):
            left, top, right, bottom = BOXED.get(kind(c), (12, 12, 12, 12))
            ks, place = kids(c), {}
            if kind(c) == 'TableLayoutPanel':
                cols, rows = {}, {}
                for i, k in enumerate(ks):
                    cx, cy = cells.get(k, (0, i))
                    cols[cx] = max(cols.get(cx, 0), own(k)[0] + 6)
                    rows[cy] = max(rows.get(cy, 0), own(k)[1] + 6)
                return (sum(cols.values()) + left + right, sum(rows.values()) + top + bottom), place
            down, wrap = 'TopDown' in sets.get((c, 'FlowDirection'), ''), False
            x, y, width, height = left, top, left, top
            for k in ks:
                w, h = own(k)
                if down or wrap or x + w > 600 and x > left:
                    x, y = left, height
                place[k] = (x, y, w, h)
                x += w + GAP
                width, height = max(width, x), max(height, y + h + GAP)
                wrap = k in breaks
            return (width + right, height + bottom), place

        def put(k, i, box, dock=None, anchor=None):
            x, y, w, h = box
            props = out.setdefault(k, {})
            props['TabIndex'] = i
            if not strip(k):
                if dock and (k, 'Dock') not in sets:
                    props['Dock'] = dock
                if anchor:
                    props['Anchor'] = anchor
                props['Location'], props['Size'] = (x, y), (w, h)
                if custom(k) and not kids(k) and sizes_itself(CODE.get(kind(k), '')):
                    del props['Size']  # it sizes itself
            if inner(k):
                arrange(k, w, h)

        def arrange(c, W, H):
            """Places c's children in its client size W x H."""
            t, ks = kind(c), kids(c)
            if t == 'TabControl':
                for i, k in enumerate(ks):
                    out.setdefault(k, {})['TabIndex'] = i
                    arrange(k, W - 8, H - 26)
                return
            if t == 'SplitContainer':
                panels = (c + '.Panel1', c + '.Panel2')
                a = own(panels[0]) if kids(panels[0]) else (100, 100)
                if 'Horizontal' in sets.get((c, 'Orientation'), ''):
                    d = out.setdefault(c, {})['SplitterDistance'] = min(a[1], max(H - 29, 25))
                    arrange(panels[0], W, d)
                    arrange(panels[1], W, H - d - 4)
                else:
                    d = out.setdefault(c, {})['SplitterDistance'] = min(a[0], max(W - 29, 25))
                    arrange(panels[0], d, H)
                    arrange(panels[1], W - d - 4, H)
                return
            if t in ('FlowLayoutPanel', 'TableLayoutPanel'):
                place = flow(c)[1]
                for i, k in enumerate(ks):
                    put(k, i, place.get(k, (0, 0) + own(k)))
                    if k not in place:
                        out[k].pop('Location', None)
                return
            docks = plan(c)
            pl, pt, pr, pb = PADS.get(t, (0, 0, 0, 0))
            rx, ry, rw, rh = pl, pt, W - pl - pr, H - pt - pb
            boxes = {}
            for k in ks:
                d, (w, h) = docks[k], own(k)
                if d == 'Top':
                    boxes[k], ry, rh = (rx, ry, rw, h), ry + h, rh - h
                elif d == 'Bottom':
                    boxes[k], rh = (rx, ry + rh - h, rw, h), rh - h
                elif d == 'Left':
                    boxes[k], rx, rw = (rx, ry, w, rh), rx + w, rw - w
                elif d == 'Right':
                    boxes[k], rw = (rx + rw - w, ry, w, rh), rw - w
                elif d == 'Fill':
                    boxes[k] = (rx, ry, rw, rh)
            loose = [k for k in ks if not docks[k]]
            place, anchors = stack(c, loose, (rw, rh))[1:] if loose else ({}, {})
            for i, k in enumerate(ks):
                if k in boxes:
                    put(k, i, boxes[k], dock=docks[k])
                else:
                    x, y, w, h = place[k]
                    put(k, i, (rx + x, ry + y, w, h), anchor=anchors.get(k))

        # a row of a list or tree (RowOverview, HeaderName): everything in it side by side
        in_row = re.match(r'(Row|Header)[A-Z]', cls) is not None
        keeps_own = not kids('$this')  # with no children of its own to lay out, it keeps its own size
        size = point(sets.get(('$this', 'ClientSize'), sets.get(('$this', 'Size'), '')))
        if kids('$this'):
            base = self.form_size(BASES.get(cls), depth + 1, path) if BASES.get(cls) in self.forms else None
            size = size or tuple(max(a, b) for a, b in zip(measure('$this'), base or (0, 0)))  # at least its base form's
            arrange('$this', *size)
        placed = set(out)
        for c in keys:  # containers that the code itself puts somewhere
            if c not in placed and c != '$this' and kids(c) and not any(c in cs for cs in children.values()):
                out.setdefault(c, {})['Size'] = own(c)
                arrange(c, *own(c))
        entries = []

        def add(c, key, prop, value):
            if (c, prop) not in sets:
                entries.append((key, prop, value))
        for c, key in own_keys.items():
            t = kind(c)
            props = out.get(c, {})
            if c == '$this':
                if size and not keeps_own:
                    add(c, key, 'ClientSize' if t == 'Form' else 'Size', size)
                if t == 'Form':
                    add(c, key, 'Text', readable(cls))
                continue
            if t in TEXTED or t.startswith('ToolStrip') and t not in ('ToolStrip', 'ToolStripSeparator', 'ToolStripContainer', 'ToolStripComboBox', 'ToolStripTextBox', 'ToolStripProgressBar'):
                add(c, key, 'HeaderText' if t.startswith('DataGridView') else 'Text', text_of(c) if c in keys else readable(key))
            if multiline(c):
                add(c, key, 'Multiline', True)
            for p in ('Dock', 'Anchor', 'Location', 'Size', 'SplitterDistance', 'TabIndex'):
                if p in props and not (p == 'Size' and (c, 'AutoSize') in sets and 'true' in sets[(c, 'AutoSize')]):
                    add(c, key, p, props[p])
            # a control hidden until the code shows it, a group disabled until the code enables it
            for p in ('Visible', 'Enabled'):
                if starts_off(code, c, p) and (p == 'Visible') != bool(inner(c)):
                    add(c, key, p, False)
        self.placed[path] = out
        return (None if keeps_own else size), entries


def layout_entry(key, prop, value):
    n = html.escape(f'{key}.{prop}', quote=True)
    if prop in ('Location', 'Size', 'ClientSize'):
        typ = 'Point' if prop == 'Location' else 'Size'
        return f'  <data name="{n}" type="System.Drawing.{typ}, System.Drawing"><value>{value[0]}, {value[1]}</value></data>\n'
    if prop in ('TabIndex', 'SplitterDistance'):
        return f'  <data name="{n}" type="System.Int32, mscorlib"><value>{value}</value></data>\n'
    if prop in ('Visible', 'Enabled', 'Multiline'):
        return f'  <data name="{n}" type="System.Boolean, mscorlib"><value>{value}</value></data>\n'
    if prop in ('Dock', 'Anchor'):
        typ = 'DockStyle' if prop == 'Dock' else 'AnchorStyles'
        return f'  <data name="{n}" type="System.Windows.Forms.{typ}, System.Windows.Forms"><value>{value}</value></data>\n'
    return f'  <data name="{n}" xml:space="preserve"><value>{html.escape(value, quote=False)}</value></data>\n'


def layout():
    """Adds texts and a plain layout to the forms' .resx that hold none (no Location/Size/Dock entry yet)."""
    found, sources = [], []
    for proj in sorted(glob.glob(os.path.join(ROOT, 'projects', '*', '*.csproj'))):
        sources += compiled_files(proj)[2]
    for f in sorted(set(sources)):
        src = open(f, encoding='utf-8-sig', errors='replace').read()
        code = src
        for m in re.finditer(r'void\s+InitializeComponent\s*\(\s*\)', src):
            code = code.replace(method_body(src, m.end()), '')
        for cls, base in re.findall(r'\bclass\s+(\w+)\s*:\s*(?:global::)?(?:[\w\.]+\.)?(\w+)', src):
            BASES.setdefault(cls, base)
        for cls in set(re.findall(r'\bclass\s+(\w+)', src)):  # the code beside InitializeComponent, of every part of a class
            CODE[cls] = CODE.get(cls, '') + code
            FULL[cls] = FULL.get(cls, '') + src
            CODE[(os.path.dirname(f), cls)] = CODE.get((os.path.dirname(f), cls), '') + code
        if 'resources.ApplyResources(' not in src:
            continue
        for cls in sorted(set(re.findall(r'ComponentResourceManager\(\s*typeof\s*\(\s*(?:global::)?(?:[\w\.]+\.)?(\w+)\s*\)\s*\)', src))):
            path = os.path.join(os.path.dirname(f), cls + '.resx')
            if os.path.exists(path):
                found.append((cls, path, src))
    for r in sorted(glob.glob(os.path.join(ROOT, 'projects', '*', '**', '*.resx'), recursive=True)):
        if re.match(r'(Strings|Resources)\b', os.path.basename(r)):  # the texts a project's code gives its controls
            part = project_of(r)
            for k, v in re.findall(r'<data name="([^"]+)" xml:space="preserve">\s*<value>([^<]*)</value>', open(r, encoding='utf-8').read()):
                STRINGS.setdefault((part, k), html.unescape(v).split('\n')[0])
    FORMS.update(cls for cls, _, _ in found)
    found = [(cls, path, parse_form(src, cls)) for cls, path, src in found]
    forms = {}
    for cls, path, parsed in found:
        forms.setdefault(cls, []).append((path, parsed))
    lay, filled, written, added = Layout(forms), 0, 0, 0
    for cls, path, parsed in sorted(found, key=lambda f: f[1]):
        old = open(path, encoding='utf-8').read()
        names = set(html.unescape(n) for n in re.findall(r'<data name="([^"]*)"', old))
        if any(re.search(r'\.(Location|Size|ClientSize|Dock)$', n) for n in names):
            continue  # laid out by hand
        body = [layout_entry(k, p, v) for k, p, v in lay.lay(cls, path, parsed)[1] if f'{k}.{p}' not in names]
        if body:
            at = old.rindex('</root>')
            with open(path, 'w', encoding='utf-8', newline='\n') as fh:
                fh.write(old[:at] + ''.join(body) + old[at:])
            filled, written, added = filled + 1, written + len(body), added + len(''.join(body).encode())
    print(f'{filled} forms filled, {written} entries written, {added} bytes added')


if __name__ == '__main__':
    layout() if '--layout' in sys.argv[1:] else main()
