#!/usr/bin/env python3
"""Works out list (c) of Recar2.Parts.csproj: the files that don't compile yet.

Builds every file (-p:AllParts=true), leaves out each file that has an error, and builds again
until the rest compiles. The result is written as an MSBuild file of <Compile Remove> items.
  build/notyet.py OUT.props [--obj DIR]   (DIR: a build folder of its own, default /tmp/notyet)
  build/notyet.py --write                 rewrites list (c) inside Recar2.Parts.csproj
"""
import os, re, subprocess, sys

root = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
args = sys.argv[1:]
obj = args[args.index('--obj') + 1] if '--obj' in args else '/tmp/notyet'
write = '--write' in args
out = os.path.join(obj, 'notyet.props') if write else args[0]
os.makedirs(obj, exist_ok=True)
error = re.compile(r'^(/[^(]+)\(\d+,\d+\): error ')

def props(files):
    items = ''.join('    <Compile Remove="%s" />\n' % f for f in sorted(files))
    return '<Project>\n  <ItemGroup>\n%s  </ItemGroup>\n</Project>\n' % items

left = set()
while True:
    open(out, 'w').write(props(left))
    run = subprocess.run(['dotnet', 'build', os.path.join(root, 'Recar2.Parts.csproj'), '-p:AllParts=true',
                          '-p:NotYet=' + os.path.abspath(out), '-p:BaseIntermediateOutputPath=%s/obj/' % obj,
                          '-p:BaseOutputPath=%s/bin/' % obj, '-nologo', '-clp:NoSummary'],
                         capture_output=True, text=True)
    bad = {os.path.relpath(m.group(1), root) for l in run.stdout.splitlines() if (m := error.match(l))}
    bad = {f for f in bad if not f.startswith('..')}
    print('%d files left out, %d more with errors' % (len(left), len(bad)), file=sys.stderr)
    if not bad:
        if run.returncode != 0:
            sys.exit(run.stdout[-3000:])
        break
    left |= bad

if write:
    path = os.path.join(root, 'Recar2.Parts.csproj')
    text = open(path).read()
    a = text.index('<ItemGroup Condition="\'$(AllParts)\' != \'true\' and \'$(NotYet)\' == \'\'">')
    b = text.index('</ItemGroup>', a)
    body = ''.join('    <Compile Remove="%s" />\n' % f for f in sorted(left))
    text = text[:text.index('>', a) + 1] + '\n' + body + '  ' + text[b:]
    open(path, 'w').write(text)
