#!/usr/bin/python3
"""Writes the blank placeholder content under Content/ (see README): images as PNG, sounds, music and
the hue-shift effect as XNB for MonoGame DesktopGL, and the three fonts as a glyph sheet and the .txt
layout that PCR.loadFont parses. Needs Debian's python3-pil, vorbis-tools and fonts-dejavu-core."""
import os, struct, subprocess, wave
from PIL import Image, ImageDraw, ImageFont

ROOT = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "Content")
WHITE, CLEAR = (255, 255, 255, 255), (0, 0, 0, 0)

IMAGES = [("blank", 1, 1, WHITE), ("Res/Images/ColouredBoard", 800, 600, WHITE),
          ("Res/Images/foreground", 800, 600, CLEAR), ("Res/Images/600x600bg", 600, 600, WHITE)]
IMAGES += [("Res/Images/" + n, 64, 64, WHITE) for n in
           "left right eatLeft eatRight pukeLeft pukeRight nastyLeft nastyRight Wave Flare BurpLeft BurpRight".split()]
IMAGES += [("Res/Images/" + n, 64, 64, CLEAR) for n in "nastyOverlay nastyOverlayAlt largeshadow WaveShadow".split()]
IMAGES += [("Res/Images/" + n, 32, 32, WHITE) for n in "leftFood rightFood star".split()]
IMAGES += [("Res/Images/" + n, 32, 32, CLEAR) for n in "foodOverlay foodOverlayAlt smallshadow".split()]
IMAGES += [("Res/Images/droplet", 16, 16, CLEAR)]
IMAGES += [("Res/Images/" + n, 400, 300, CLEAR) for n in "SplashTitleOnly SplashTitleOnlyOverlay".split()]
IMAGES += [("Res/Images/" + n, 200, 100, CLEAR) for n in "MenuLogo MenuLogoOverlay".split()]
IMAGES += [("Res/Images/" + n, 400, 100, CLEAR) for n in "ReadyTitle HowToPlay".split()]
IMAGES += [("Res/Images/" + n, 300, 300, CLEAR) for n in
           "ReadyIllus Teacher SatedIllus WinnerIllus 2010incomplogo prinomexSplash".split()]
IMAGES += [("Res/Images/" + n, 600, 600, CLEAR) for n in "post welcomeBottom welcomeTop".split()]
IMAGES += [("Res/Images/" + n, 500, 100, CLEAR) for n in "priretra wwworg".split()]

SOUNDS = ("alert register pop start farbsfarbsfarbs seldador prinomexSplash burp burplong ding Eat insplash outsplash".split()
          + ["Scream%d" % i for i in range(1, 6)] + ["Roar%d" % i for i in range(1, 8)] + ["Splish%d" % i for i in range(1, 8)])
TUNES = ["80s Action", "Beach Bum", "Chee Zee Beach", "Comparsa", "CumbiaNoFrillsFaster", "Dangerous", "Happy Alley",
         "Kool Kats", "Off to Osaka", "Peppy Pepe", "Sancho Panza gets a Latte", "Somewhere Sunny", "Super Polka",
         "What You Want ver 2"]
FONTS = [("StoneHinge20", 20), ("ScoreHinge20", 20), ("Scruffy36", 36)]


def path(name, ext):
    p = os.path.join(ROOT, name + ext)
    os.makedirs(os.path.dirname(p), exist_ok=True)
    return p


def string(s):
    data, n, out = s.encode("utf-8"), len(s.encode("utf-8")), b""
    while n >= 0x80:
        out += bytes([n & 0x7F | 0x80]); n >>= 7
    return out + bytes([n]) + data


def xnb(name, readers, body):
    content = bytes([len(readers)]) + b"".join(string(r) + struct.pack("<i", 0) for r in readers) + b"\x00\x01" + body
    with open(path(name, ".xnb"), "wb") as f:
        f.write(b"XNBl\x05\x00" + struct.pack("<I", 10 + len(content)) + content)


def sound(name):
    rate, pcm = 22050, b"\x00\x00" * 2205
    fmt = struct.pack("<HHIIHHH", 1, 1, rate, rate * 2, 2, 16, 0)
    xnb("Res/Sounds/" + name, ["Microsoft.Xna.Framework.Content.SoundEffectReader"],
        struct.pack("<I", len(fmt)) + fmt + struct.pack("<I", len(pcm)) + pcm + struct.pack("<iii", 0, 2205, 100))


def tune(name):
    wav = path("Res/Music/" + name, ".wav")
    with wave.open(wav, "wb") as w:
        w.setnchannels(1); w.setsampwidth(2); w.setframerate(22050); w.writeframes(b"\x00\x00" * 22050)
    subprocess.run(["oggenc", "-Q", "-o", path("Res/Music/" + name, ".ogg"), wav], check=True)
    os.remove(wav)
    xnb("Res/Music/" + name, ["Microsoft.Xna.Framework.Content.SongReader", "Microsoft.Xna.Framework.Content.Int32Reader"],
        string(name + ".ogg") + b"\x02" + struct.pack("<i", 1000))


def effect(name):
    glsl = open(path(name, ".glsl"), "rb").read()
    shader = b"\x00" + struct.pack("<i", len(glsl)) + glsl + b"\x01\x00\x00\x00\x00" + string("ps_s0") + b"\x00\x00\x00"
    texture = b"\x03\x07" + string("SpriteTexture") + string("") + struct.pack("<i", 0) + b"\x00\x00" + struct.pack("<ii", 0, 0)
    technique = string("HueShift") + struct.pack("<ii", 0, 1) + string("P0") + struct.pack("<iii", 0, -1, 0) + b"\x00\x00\x00"
    mgfx = (b"MGFX\x0a\x00" + struct.pack("<iii", len(glsl), 0, 1) + shader + struct.pack("<i", 1) + texture
            + struct.pack("<i", 1) + technique + b"MGFX")
    xnb(name, ["Microsoft.Xna.Framework.Content.EffectReader"], struct.pack("<i", len(mgfx)) + mgfx)


def font(name, size):
    face = ImageFont.truetype("/usr/share/fonts/truetype/dejavu/DejaVuSansMono.ttf", size)
    ascent = face.getmetrics()[0]
    chars = [chr(c) for c in range(33, 127)]
    widths, rects, offsets, x, y, row = [], [], [], 0, 0, 0
    boxes = [face.getbbox(c, anchor="la") for c in chars]
    row = max(b[3] - b[1] for b in boxes) + 2
    for c, (x0, y0, x1, y1) in zip(chars, boxes):
        if x + x1 - x0 > 1024:
            x, y = 0, y + row
        widths.append(round(face.getlength(c))); rects.append((x, y, x1 - x0, y1 - y0)); offsets.append((x0, y0))
        x += x1 - x0 + 2
    sheet = Image.new("RGBA", (1024, y + row), CLEAR)
    mask = Image.new("L", sheet.size, 0)
    draw = ImageDraw.Draw(mask)
    for c, (rx, ry, _, _), (ox, oy) in zip(chars, rects, offsets):
        draw.text((rx - ox, ry - oy), c, font=face, fill=255, anchor="la")
    sheet.putalpha(mask)
    sheet = Image.composite(Image.new("RGBA", sheet.size, WHITE), sheet, mask)
    sheet.save(path("Res/Fonts/" + name, ".png"))
    quoted = ",".join('"\'"' if c == "'" else "'" + c + "'" for c in chars)
    with open(path("Res/Fonts/" + name, ".txt"), "w", newline="\r\n") as f:
        f.write("Glyphs of DejaVu Sans Mono at %d points\n%s\n" % (size, quoted))
        f.write("(%s);\n" % ",".join(map(str, widths)))
        f.write("(%s);\n" % ",".join("%d,%d,%d,%d" % r for r in rects))
        f.write("(%s);\n" % ",".join("%d,%d" % o for o in offsets))
        f.write("LayerSetAscent %d;\nSetCharWidth(' '),%d;\nSetDefaultPointSize %d;\n" % (ascent, round(face.getlength(" ")), size))


for name, w, h, fill in IMAGES:
    Image.new("RGBA", (w, h), fill).save(path(name, ".png"))
for name in SOUNDS:
    sound(name)
for name in TUNES:
    tune(name)
effect("Res/HueShift")
for name, size in FONTS:
    font(name, size)
