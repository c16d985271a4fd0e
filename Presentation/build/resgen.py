#!/usr/bin/env python3
# Resource ids for the app: copies Resources with lower-cased file names, runs Debian's aapt
# on them and writes R.java as the C# partial class Presentation.Resource, with the names
# spelt as the C# sources spell them.
# Usage: resgen.py RESOURCES MANIFEST WORKDIR OUTPUT.cs SOURCE_DIR...
import glob, os, re, shutil, subprocess, sys

FRAMEWORK = '/usr/share/android-framework-res/framework-res.apk'
CLASSES = {'attr': 'Attribute', 'bool': 'Boolean', 'color': 'Color', 'dimen': 'Dimension',
           'drawable': 'Drawable', 'id': 'Id', 'layout': 'Layout', 'menu': 'Menu',
           'mipmap': 'Mipmap', 'string': 'String', 'style': 'Style', 'array': 'Array'}
KEYWORDS = set('''abstract as base bool break byte case catch char checked class const continue
decimal default delegate do double else enum event explicit extern false finally fixed float for
foreach goto if implicit in int interface internal is lock long namespace new null object operator
out override params private protected public readonly ref return sbyte sealed short sizeof
stackalloc static string struct switch this throw true try typeof uint ulong unchecked unsafe
ushort using virtual void volatile while'''.split())
# aapt refuses file names that are Java keywords (mipmap/package.png): they get a trailing '_' in the copy.
JAVA_KEYWORDS = set('''abstract assert boolean break byte case catch char class const continue default do
double else enum extends final finally float for goto if implements import instanceof int interface long
native new package private protected public return short static strictfp super switch synchronized this
throw throws transient try void volatile while true false null'''.split())

res, manifest, work, output, sources = sys.argv[1], sys.argv[2], sys.argv[3], sys.argv[4], sys.argv[5:]

lower = os.path.join(work, 'res')
gen = os.path.join(work, 'gen')
for d in (lower, gen):
    shutil.rmtree(d, ignore_errors=True)
for folder, _, files in os.walk(res):
    for name in files:
        base, ext = os.path.splitext(name.lower())
        base += '_' if base in JAVA_KEYWORDS else ''
        target = os.path.join(lower, os.path.relpath(folder, res).lower(), base + ext)
        os.makedirs(os.path.dirname(target), exist_ok=True)
        shutil.copyfile(os.path.join(folder, name), target)
os.makedirs(gen)
subprocess.run(['aapt', 'package', '-m', '-J', gen, '-M', manifest, '-S', lower, '-I', FRAMEWORK], check=True)

# The names the code uses, by class, to give each entry the code's spelling.
used = {c: {} for c in CLASSES.values()}
pattern = re.compile(r'\bResource\.(' + '|'.join(CLASSES.values()) + r')\.@?(\w+)')
for src in sources:
    for path in glob.glob(os.path.join(src, '**', '*.cs'), recursive=True):
        with open(path, encoding='utf-8-sig', errors='replace') as f:
            for cls, name in pattern.findall(f.read()):
                used[cls].setdefault(name.lower(), set()).add(name)

rjava = glob.glob(os.path.join(gen, '**', 'R.java'), recursive=True)[0]
with open(rjava, encoding='utf-8') as f:
    text = f.read()
out = ['// Generated before each compile by build/resgen.py from aapt\'s R.java. Do not edit.',
       'namespace Presentation', '{', '    public partial class Resource', '    {']
for cls, body in re.findall(r'public static final class (\w+) \{(.*?)\n    \}', text, re.S):
    if cls not in CLASSES:
        continue
    fields = re.findall(r'public static final int (\w+)=(0x[0-9a-fA-F]+);', body)
    names = {n for n, _ in fields}
    out += ['        public partial class ' + CLASSES[cls], '        {']
    for name, value in fields:
        if name.endswith('_') and name[:-1] in JAVA_KEYWORDS:
            name = name[:-1]
        spellings = used[CLASSES[cls]].get(name.lower(), set())
        for spelt in sorted(s for s in spellings if s == name or s not in names) or [name]:
            out.append('            public const int %s%s = %s;' % ('@' if spelt in KEYWORDS else '', spelt, value))
    out += ['        }']
# Styleable stays as src/Resource.Designer.cs holds it: its static constructor assigns these arrays.
for src in sources:
    for path in glob.glob(os.path.join(src, '**', 'Resource.Designer.cs'), recursive=True):
        with open(path, encoding='utf-8-sig') as f:
            ctor = re.search(r'static Styleable\(\) \{(.*?)\n\t*\}', f.read(), re.S)
        if ctor:
            out += ['        public partial class Styleable', '        {']
            out += ['            public static int[] %s;' % n for n in re.findall(r'^\s*(\w+) = new int\[\]', ctor.group(1), re.M)]
            out += ['        }']
out += ['    }', '}', '']
with open(output, 'w', encoding='utf-8') as f:
    f.write('\n'.join(out))
