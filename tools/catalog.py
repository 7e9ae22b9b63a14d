#!/usr/bin/env python3
"""Writes the procedure items and module groups of the LC add-on's ProcedureCatalog.xml from the
plug-ins' test sets (the *.testset.xml that each plug-in ships beside its DLL).

Every TEST of a test set becomes one item: its name, description and time, its plug-in file and
class (LIB), the module types it is for (SUPPORTED_MODULES as the test set has it; none: every
module), its kind and the test set and entry it comes from (the add-on hands the runner that
entry). Kind: Calibration when its name or class says so, else Tool when the test set marks it
ISTOOL or its class is a tool in code (an LCToolBase, or a plug-in that sets IsTest = false), else
Test. Level: Lite, as neither the plug-ins' code nor their test sets give a procedure a product
level (the add-on's level check decides). The module types that the test sets name join the
catalog's groups. Items that are no procedure (commands, buttons, other) stay as they are.

Run from the work tree: python3 tools/catalog.py
"""
import glob, os, re
import xml.etree.ElementTree as ET
from xml.sax.saxutils import quoteattr

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
CATALOG = os.path.join(ROOT, 'projects/Agilent.InstrDiag.LcAddon/DiagInfoApp/Resources/ProcedureCatalog.xml')

# The group a test set's module types go to, and the types of other families it names.
SET_GROUP = {'CECommon': 'Other modules', 'ChipCube': 'Other modules', 'CompactLC': 'Pumps',
             'Degassers': 'Pumps', 'DetectorTests': 'Detectors', 'FlexCube': 'Other modules',
             'G7101A': 'Other modules', 'Pumps': 'Pumps', 'Samplers': 'Samplers'}
# The test sets in the order of the parts that bring them (009 ... 032); the catalog lists their procedures so.
SET_ORDER = ['CECommon.testset.xml', 'ChipCube.testset.xml', 'CompactLC.testset.xml', 'Degassers.testset.xml', 'DetectorTests.testset.xml', 'FlexCube.testset.xml', 'Pumps.testset.xml', 'UniversalTools.testset.xml', 'Samplers.testset.xml', 'G7101A.testset.xml']
TYPE_GROUP = [(r'^G(1364|5664|9352|7166|7159|1234)', 'Fraction collectors'),
              (r'^G(1390|7170|7175)', 'Other modules'), (r'^G(7167|5668|7137)', 'Samplers'),
              (r'^G4282', 'Samplers'), (r'^G4283', 'Column compartments'), (r'^G2226', 'Pumps')]


def sources(pattern):
    """The projects' files of a pattern, not their build output."""
    return [p for p in glob.glob(os.path.join(ROOT, 'projects', '*', '**', pattern), recursive=True)
            if os.path.relpath(p, ROOT).split(os.sep)[2] not in ('bin', 'obj')]


def class_kind(name):
    """Tool or Test by the plug-in's code."""
    for path in sources('*.cs'):
        with open(path, encoding='utf-8-sig', errors='replace') as f:
            text = f.read()
        match = re.search(r'class\s+' + name + r'\s*:\s*([\w.]+)', text)
        if match:
            if match.group(1).endswith('LCToolBase') or re.search(r'IsTest\s*=\s*false', text):
                return 'Tool'
            return 'Test'
    return 'Test'


def expand(pattern):
    """The module type names a SUPPORTED_MODULES expression lists (G types)."""
    def alternatives(text):
        parts, depth, start = [], 0, 0
        for i, c in enumerate(text):
            if c in '([':
                depth += 1
            elif c in ')]':
                depth -= 1
            elif c == '|' and depth == 0:
                parts.append(text[start:i])
                start = i + 1
        return parts + [text[start:]]

    def strings(text):
        if not text:
            return ['']
        if text[0] == '(':
            depth = 0
            for i, c in enumerate(text):
                depth += c == '('
                depth -= c == ')'
                if depth == 0:
                    break
            heads = [s for alt in alternatives(text[1:i]) for s in strings(alt)]
            rest = text[i + 1:]
        elif text[0] == '[':
            i = text.index(']')
            chars = text[1:i]
            heads = [chr(c) for c in range(ord(chars[0]), ord(chars[2]) + 1)] if '-' in chars else list(chars)
            rest = text[i + 1:]
        else:
            heads, rest = [text[0]], text[1:]
        return [h + r for h in heads for r in strings(rest)]

    names = [s for alt in alternatives(pattern) for s in strings(alt)]
    return [n if n[0] in 'GK' else 'G' + n for n in names if re.match(r'^[GK]?\d{4}[A-Z]?$', n) and not n.startswith('K')]


def main():
    document = ET.parse(CATALOG)
    root = document.getroot()
    groups = [(g.get('Name'), [m.get('Type') for m in g.findall('Module')]) for g in root.findall('Group')]
    others = [i for i in root.findall('Item') if i.get('Kind') not in ('Test', 'Calibration', 'Tool')]
    kinds, items, named = {}, [], set()

    for path in sorted(sources('*.testset.xml'), key=lambda p: (
            SET_ORDER.index(os.path.basename(p)) if os.path.basename(p) in SET_ORDER else len(SET_ORDER), p)):
        testset = os.path.basename(path)
        base = testset[:-len('.testset.xml')]
        for test in ET.parse(path).getroot().iter('TEST'):
            def value(name):
                return (test.get(name) or test.findtext(name) or '').strip()
            cls = test.findtext('LIB/OBJECTNAME')
            modules = test.findtext('TEST_SPECIFIC/GENERAL/SUPPORTED_MODULES') or '.*'
            tool = test.findtext('AUTOMATION/ISTOOL') == 'true'
            if cls not in kinds:
                kinds[cls] = class_kind(cls)
            kind = 'Calibration' if 'calibration' in (value('NAME') + cls).lower() else \
                'Tool' if tool or kinds[cls] == 'Tool' else 'Test'
            items.append(dict(Id='LC.%s.%s' % (base, test.get('ID').lstrip('_')), Name=value('NAME'), Kind=kind,
                              Level='Lite', Modules=modules, Assembly=test.findtext('LIB/LIBNAME'), Class=cls,
                              Testset=testset, Entry=test.get('ID'), Time=value('APPROXIMATE_TIME'),
                              Description=value('DESCRIPTION')))
            for module in expand(modules):
                group = next((g for p, g in TYPE_GROUP if re.match(p, module)), SET_GROUP.get(base))
                named.add((group, module))

    every = [m for _, m in named] + [t for _, types in groups for t in types]
    for group, types in groups:
        for module in sorted(m for g, m in named if g == group):
            # A bare number ("G7129") joins only where no type of that number is named.
            if module not in types and not any(t != module and t.startswith(module) for t in every):
                types.append(module)

    lines = ['<?xml version="1.0" encoding="utf-8"?>', '<!--',
             '  The LC add-on\'s diagnostic catalog. Group: an instrument type of the diagnostic catalog app, in',
             '  the order of its list, with the module types it holds. Item: a diagnostic item; Kind is Test,',
             '  Calibration or Tool for a procedure (the test runner loads the type named Class from the plug-in',
             '  file Assembly in the add-on\'s folder, with the entry Entry of the plug-in\'s test set Testset',
             '  beside it) or Command, Button or Other; Level the lowest product level (Lite, Full, CE, IS) that',
             '  has it; Modules a regular expression on "TYPE:SERIAL" of the modules it is for; Since the first',
             '  program revision with it. The procedures and the groups\' module types are written from the',
             '  plug-ins\' test sets by tools/catalog.py.', '-->', '<ProcedureCatalog>']
    for group, types in groups:
        lines.append('  <Group Name=%s>' % quoteattr(group))
        lines += ['    <Module Type=%s />' % quoteattr(t) for t in types]
        lines.append('  </Group>')
    for item in items:
        lines.append('  <Item ' + ' '.join('%s=%s' % (k, quoteattr(v)) for k, v in item.items() if v) + ' />')
    for item in others:
        lines.append('  <Item ' + ' '.join('%s=%s' % (k, quoteattr(v)) for k, v in item.attrib.items()) + ' />')
    lines.append('</ProcedureCatalog>')
    with open(CATALOG, 'w', encoding='utf-8', newline='\n') as f:
        f.write('\n'.join(lines) + '\n')
    print('%d procedures, %d module types' % (len(items), sum(len(t) for _, t in groups)))


if __name__ == '__main__':
    main()
