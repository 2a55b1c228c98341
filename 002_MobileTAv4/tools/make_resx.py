#!/usr/bin/env python3
"""Writes the neutral-culture string tables of the app from the keys the code uses.

src/Resources/AppResource.resx: every key of AppResource.Designer.cs plus the keys the XAML
  ({res:Translate ...}, x:Static res:AppResource.X) and code (new TranslateExtension { Text = "X" })
  look up in it.
src/Resources/Language/LocaleResource.resx and LocaleResource.Designer.cs: every key named as
  LocaleResource.X, looked up by {lEx:Translate X}, or read through Lang and
  TranslateExtension.LocalizedStrings(Messages).

Each value is readable English made from its key ("msgPleaseTurnOnGPS" -> "Please turn on GPS");
a key used as a string.Format pattern gets as many {n} places as the call passes.
Run from 002_MobileTAv4: python3 tools/make_resx.py
"""
import os
import re
from xml.sax.saxutils import escape

SRC = 'src'
PREFIXES = ('msg', 'lbl', 'lb', 'btn', 'menu', 'tab', 'title', 'txt', 'setting', 'word', 'cb', 'pk')
ACRONYMS = {'GPS', 'QR', 'BLE', 'ERP', 'OT', 'ID', 'PDF', 'OK', 'SSID', 'BSSID', 'URL', 'API', 'HR', 'EULA', 'TA'}

# Keys read through Lang and TranslateExtension.LocalizedStrings(Messages) in Resources/Language.
EXTRA_LOCALE = ['RequestHistoryPageStatusEnd', 'RequestHistoryPageStatusStart', 'RequestHistoryStatusApprove',
                'RequestHistoryStatusCancel', 'RequestHistoryStatusPending', 'RequestHistoryStatusReject', 'WordOk',
                'BtnAuto', 'BtnCancel', 'BtnOk', 'BtnSetTime', 'Calendar_DateMenuLabel', 'LeaveDay', 'LeaveHour',
                'No', 'Yes', 'MessageConfrimTimeEntryIn', 'MessageConfrimTimeEntryOut', 'MsgDateToday',
                'MsgDisTimeRound', 'MsgFail', 'MsgText', 'MsgWorifyServerNoApget']


def read_all(exts):
    for root, _, files in os.walk(SRC):
        for f in files:
            if f.endswith(exts):
                with open(os.path.join(root, f), encoding='utf-8-sig', errors='replace') as h:
                    yield h.read()


def english(key):
    words = key.replace('_', ' ')
    for p in PREFIXES + tuple(x.capitalize() for x in PREFIXES):
        if re.match(p + r'[A-Z0-9]', words):
            words = words[len(p):]
            break
    parts = re.findall(r'[A-Z]+(?=[A-Z][a-z]|\d|\b|$)|[A-Z]?[a-z]+|\d+|[A-Z]+', words)
    if not parts:
        return key
    out = []
    for i, w in enumerate(parts):
        if w.upper() in ACRONYMS or (w.isupper() and len(w) > 1):
            out.append(w)
        elif i == 0:
            out.append(w[:1].upper() + w[1:].lower())
        else:
            out.append(w.lower())
    return ' '.join(out)


def format_places(texts, cls):
    """Number of arguments each key gets when it is a string.Format pattern."""
    places = {}
    for t in texts:
        for m in re.finditer(r'string\.Format\((?:\w+\.)*' + cls + r'\.(\w+)\s*,', t):
            # count top-level commas of the call
            depth, i, n = 1, m.end(), 1
            while i < len(t) and depth:
                c = t[i]
                if c in '([{':
                    depth += 1
                elif c in ')]}':
                    depth -= 1
                elif c == ',' and depth == 1:
                    n += 1
                i += 1
            places[m.group(1)] = max(places.get(m.group(1), 0), n)
    return places


def value(key, places):
    text = english(key)
    n = places.get(key, 0)
    if n:
        text += ': ' + ', '.join('{%d}' % i for i in range(n))
    return text


RESX_HEAD = '''<?xml version="1.0" encoding="utf-8"?>
<root>
  <resheader name="resmimetype">
    <value>text/microsoft-resx</value>
  </resheader>
  <resheader name="version">
    <value>2.0</value>
  </resheader>
  <resheader name="reader">
    <value>System.Resources.ResXResourceReader, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>
  </resheader>
  <resheader name="writer">
    <value>System.Resources.ResXResourceWriter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>
  </resheader>
'''


def write_resx(path, keys, places):
    with open(path, 'w', encoding='utf-8') as h:
        h.write(RESX_HEAD)
        for k in sorted(keys):
            h.write('  <data name="%s" xml:space="preserve">\n    <value>%s</value>\n  </data>\n'
                    % (k, escape(value(k, places))))
        h.write('</root>\n')


def main():
    cs = list(read_all(('.cs',)))
    xaml = list(read_all(('.xaml',)))

    designer = open(os.path.join(SRC, 'Resources', 'AppResource.Designer.cs'), encoding='utf-8-sig').read()
    app_keys = set(re.findall(r'internal static string (\w+)', designer))
    for t in xaml:
        app_keys |= set(re.findall(r'\{(?:res|localres):Translate(?: Text=)? *(\w+)', t))
        app_keys |= set(re.findall(r'x:Static (?:res|localres):AppResource\.(\w+)', t))
    for t in cs:
        app_keys |= set(re.findall(r'TranslateExtension\s*\{\s*Text\s*=\s*"(\w+)"', t))
    write_resx(os.path.join(SRC, 'Resources', 'AppResource.resx'), app_keys, format_places(cs, 'AppResource'))

    locale_keys = set(EXTRA_LOCALE)
    for t in cs + xaml:
        locale_keys |= set(re.findall(r'LocaleResource\.(\w+)', t))
    for t in xaml:
        locale_keys |= set(re.findall(r'\{lEx:Translate(?: Text=)? *(\w+)', t))
    locale_keys -= {'ResourceManager', 'Culture'}
    os.makedirs(os.path.join(SRC, 'Resources', 'Language'), exist_ok=True)
    write_resx(os.path.join(SRC, 'Resources', 'Language', 'LocaleResource.resx'), locale_keys,
               format_places(cs, 'LocaleResource'))

    with open(os.path.join(SRC, 'Resources', 'Language', 'LocaleResource.Designer.cs'), 'w', encoding='utf-8') as h:
        h.write(DESIGNER_HEAD)
        for k in sorted(locale_keys):
            h.write('        public static string %s {\n            get {\n'
                    '                return ResourceManager.GetString("%s", resourceCulture);\n'
                    '            }\n        }\n' % (k, k))
        h.write('    }\n}\n')


DESIGNER_HEAD = '''namespace MobileTAv4.Resources.Language {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Generated from LocaleResource.resx by tools/make_resx.py, in the shape ResGen writes.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class LocaleResource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal LocaleResource() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MobileTAv4.Resources.Language.LocaleResource", typeof(LocaleResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

'''

if __name__ == '__main__':
    main()
