#!/usr/bin/env python3
"""Makes the Android app's Resource class with Debian's aapt, as Xamarin.Android's build does.

usage: android-resources.py <manifest> <output .cs> <namespace> <res dir> [<library res dir>...]

The resource folders are copied with lower-case file names (aapt takes no others), aapt
writes R.txt from them and the manifest, and the C# Resource class is written from R.txt
with each file-based resource under its file's own name. values/public.xml keeps the ids
that the code writes as numbers.
"""
import os
import re
import shutil
import subprocess
import sys
import tempfile

FRAMEWORK = "/usr/share/android-framework-res/framework-res.apk"
CLASSES = {
    "anim": "Animation", "animator": "Animator", "array": "Array", "attr": "Attribute",
    "bool": "Boolean", "color": "Color", "dimen": "Dimension", "drawable": "Drawable",
    "id": "Id", "integer": "Integer", "layout": "Layout", "menu": "Menu", "mipmap": "Mipmap",
    "raw": "Raw", "string": "String", "style": "Style", "xml": "Xml",
}


def main(manifest, output, namespace, resource_dirs):
    work = tempfile.mkdtemp(prefix="aapt-")
    try:
        names = {}
        copies = []
        for index, source in enumerate(resource_dirs):
            target = os.path.join(work, "res%d" % index)
            for folder in sorted(os.listdir(source)):
                path = os.path.join(source, folder)
                if not os.path.isdir(path):
                    continue
                os.makedirs(os.path.join(target, folder))
                kind = folder.split("-")[0]
                for name in os.listdir(path):
                    shutil.copy(os.path.join(path, name), os.path.join(target, folder, name.lower()))
                    if kind != "values":
                        stem = os.path.splitext(name)[0]
                        names[(kind, stem.lower())] = stem
            copies.append(target)
        command = ["aapt", "package", "-f", "-m", "--auto-add-overlay", "-M", manifest,
                   "-I", FRAMEWORK, "-J", work, "--output-text-symbols", work]
        for copy in copies:
            command += ["-S", copy]
        subprocess.run(command, check=True)

        entries = {}
        for line in open(os.path.join(work, "R.txt")):
            java_type, kind, name, value = line.split(None, 3)
            if java_type != "int" or kind not in CLASSES:
                continue
            entries.setdefault(kind, []).append((names.get((kind, name), name), int(value, 16)))
    finally:
        shutil.rmtree(work)

    lines = [
        "// Made by build/android-resources.py from the resources and aapt's R.txt; do not edit.",
        "using Android.Runtime;",
        "",
        '[assembly: ResourceDesigner("%s.Resource", IsApplication = true)]' % namespace,
        "",
        "namespace %s" % namespace,
        "{",
        "    public partial class Resource",
        "    {",
    ]
    for kind in sorted(entries, key=lambda k: CLASSES[k]):
        lines.append("        public partial class %s" % CLASSES[kind])
        lines.append("        {")
        for name, value in sorted(entries[kind]):
            lines.append("            public const int %s = %d;" % (name, value))
        lines.append("        }")
        lines.append("")
    lines[-1:] = ["    }", "}", ""]
    text = "\n".join(lines)
    if not os.path.exists(output) or open(output).read() != text:
        os.makedirs(os.path.dirname(output), exist_ok=True)
        open(output, "w").write(text)


if __name__ == "__main__":
    main(sys.argv[1], sys.argv[2], sys.argv[3], sys.argv[4:])
