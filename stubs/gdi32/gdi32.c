/*
 * Stand-in for Windows GDI (gdi32.dll), which machines without Windows lack: only the four calls
 * that CUFFileProcesser imports (SelectObject, DeleteObject, GetGlyphOutlineW, GetTextMetrics).
 * It is not GDI: FreeType renders the glyphs, fontconfig finds the font file, and libgdiplus tells
 * the family, size and style behind Mono's font handle. Under Mono, Graphics.GetHdc() hands the
 * GpGraphics pointer and Font.ToHfont() the Font's own GpFont pointer, which the Font owns and
 * this file never frees. Glyphs are drawn untransformed (the program passes the identity matrix).
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>
#include <ft2build.h>
#include FT_FREETYPE_H
#include FT_TRUETYPE_TABLES_H
#include <fontconfig/fontconfig.h>

#define GDI_ERROR 0xFFFFFFFFu
#define GGO_BITMAP 1
#define GGO_GRAY8_BITMAP 6

/* libgdiplus's exported calls; its headers are not installed. */
extern int GdipGetFamily(void *font, void **family);
extern int GdipGetFamilyName(void *family, uint16_t name[32], int language);
extern int GdipDeleteFontFamily(void *family);
extern int GdipGetFontSize(void *font, float *size);
extern int GdipGetFontStyle(void *font, int *style);

typedef struct { uint32_t gmBlackBoxX, gmBlackBoxY; int32_t x, y; int16_t gmCellIncX, gmCellIncY; } GLYPHMETRICS;

/* The layout Mono marshals TEXTMETRIC to on Linux: its char fields take one byte each. */
typedef struct {
  int32_t tmHeight, tmAscent, tmDescent, tmInternalLeading, tmExternalLeading, tmAveCharWidth,
          tmMaxCharWidth, tmWeight, tmOverhang, tmDigitizedAspectX, tmDigitizedAspectY;
  uint8_t tmFirstChar, tmLastChar, tmDefaultChar, tmBreakChar, tmItalic, tmUnderlined, tmStruckOut,
          tmPitchAndFamily, tmCharSet;
} TEXTMETRICA;

/* A face opened once for the process for each family, style and size asked for. */
typedef struct { uint16_t name[32]; int style; float size; FT_Face face; } FACE_ENTRY;
/* The font selected into each DC that has one, and its face. */
typedef struct { void *hdc; void *font; FT_Face face; } DC_ENTRY;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static FT_Library library;
static FACE_ENTRY *faces;
static int faceCount;
static DC_ENTRY *dcs;
static int dcCount;

static int findDc(void *hdc)
{
  for (int i = 0; i < dcCount; i++) {
    if (dcs[i].hdc == hdc) return i;
  }
  return -1;
}

/* UTF-16 family name to UTF-8 for fontconfig. */
static void toUtf8(const uint16_t *in, char *out)
{
  for (; *in; in++) {
    uint32_t c = *in;
    if (c >= 0xD800 && c < 0xDC00 && in[1] >= 0xDC00 && in[1] < 0xE000) {
      c = 0x10000 + ((c - 0xD800) << 10) + (*++in - 0xDC00);
    }
    if (c < 0x80) {
      *out++ = (char)c;
    } else if (c < 0x800) {
      *out++ = (char)(0xC0 | c >> 6);
      *out++ = (char)(0x80 | (c & 0x3F));
    } else if (c < 0x10000) {
      *out++ = (char)(0xE0 | c >> 12);
      *out++ = (char)(0x80 | (c >> 6 & 0x3F));
      *out++ = (char)(0x80 | (c & 0x3F));
    } else {
      *out++ = (char)(0xF0 | c >> 18);
      *out++ = (char)(0x80 | (c >> 12 & 0x3F));
      *out++ = (char)(0x80 | (c >> 6 & 0x3F));
      *out++ = (char)(0x80 | (c & 0x3F));
    }
  }
  *out = 0;
}

/* The FreeType face for a GpFont, sized to its em in pixels at 96 DPI. */
static FT_Face faceForFont(void *font)
{
  void *family;
  FACE_ENTRY key;
  if (GdipGetFamily(font, &family) != 0) return NULL;
  memset(&key, 0, sizeof key);
  GdipGetFamilyName(family, key.name, 0);
  GdipDeleteFontFamily(family);
  GdipGetFontSize(font, &key.size);
  GdipGetFontStyle(font, &key.style);
  key.style &= 3; /* Bold 1, Italic 2 */
  for (int i = 0; i < faceCount; i++) {
    if (faces[i].style == key.style && faces[i].size == key.size &&
        memcmp(faces[i].name, key.name, sizeof key.name) == 0) {
      return faces[i].face;
    }
  }

  char name[32 * 4];
  FcChar8 *file;
  int index = 0;
  FcResult result;
  toUtf8(key.name, name);
  FcPattern *pattern = FcPatternCreate();
  FcPatternAddString(pattern, FC_FAMILY, (const FcChar8 *)name);
  FcPatternAddInteger(pattern, FC_WEIGHT, key.style & 1 ? FC_WEIGHT_BOLD : FC_WEIGHT_REGULAR);
  FcPatternAddInteger(pattern, FC_SLANT, key.style & 2 ? FC_SLANT_ITALIC : FC_SLANT_ROMAN);
  FcConfigSubstitute(NULL, pattern, FcMatchPattern);
  FcDefaultSubstitute(pattern);
  FcPattern *match = FcFontMatch(NULL, pattern, &result);
  FcPatternDestroy(pattern);
  if (match == NULL) return NULL;
  if (FcPatternGetString(match, FC_FILE, 0, &file) != FcResultMatch ||
      (library == NULL && FT_Init_FreeType(&library) != 0)) {
    FcPatternDestroy(match);
    return NULL;
  }
  FcPatternGetInteger(match, FC_INDEX, 0, &index);
  int failed = FT_New_Face(library, (const char *)file, index, &key.face);
  FcPatternDestroy(match);
  if (failed) return NULL;
  /* At 72 DPI a size in points is a size in pixels. */
  FT_Set_Char_Size(key.face, 0, (FT_F26Dot6)(key.size * 96 / 72 * 64 + 0.5f), 72, 72);
  faces = realloc(faces, (faceCount + 1) * sizeof *faces);
  faces[faceCount++] = key;
  return key.face;
}

/* The face of the font selected into hdc, found when it was selected. */
static FT_Face faceForDc(void *hdc)
{
  int dc = findDc(hdc);
  return dc < 0 ? NULL : dcs[dc].face;
}

/* Selects obj into hdc and returns what was selected before, NULL for a new DC. */
void *SelectObject(void *hdc, void *obj)
{
  void *previous = NULL;
  pthread_mutex_lock(&lock);
  int dc = findDc(hdc);
  if (dc >= 0) {
    previous = dcs[dc].font;
    if (obj == NULL) {
      dcs[dc] = dcs[--dcCount];
    } else {
      dcs[dc].font = obj;
      dcs[dc].face = faceForFont(obj);
    }
  } else if (obj != NULL) {
    dcs = realloc(dcs, (dcCount + 1) * sizeof *dcs);
    dcs[dcCount].hdc = hdc;
    dcs[dcCount].font = obj;
    dcs[dcCount++].face = faceForFont(obj);
  }
  pthread_mutex_unlock(&lock);
  return previous;
}

/* Drops obj from every DC that holds it; the GpFont itself stays the Font's. */
int DeleteObject(void *obj)
{
  pthread_mutex_lock(&lock);
  for (int i = dcCount - 1; i >= 0; i--) {
    if (dcs[i].font == obj) dcs[i] = dcs[--dcCount];
  }
  pthread_mutex_unlock(&lock);
  return 1;
}

uint32_t GetGlyphOutlineW(void *hdc, uint32_t ch, uint32_t format, GLYPHMETRICS *gm, uint32_t cb,
                          uint8_t *buf, const void *mat)
{
  uint32_t result = GDI_ERROR;
  (void)mat;
  pthread_mutex_lock(&lock);
  FT_Face face = faceForDc(hdc);
  FT_Int32 flags = FT_LOAD_RENDER | (format == GGO_BITMAP ? FT_LOAD_TARGET_MONO : FT_LOAD_DEFAULT);
  /* A code the font lacks gets index 0, the font's default glyph. */
  if (face != NULL && (format == GGO_BITMAP || format == GGO_GRAY8_BITMAP) &&
      FT_Load_Glyph(face, FT_Get_Char_Index(face, ch), flags) == 0) {
    FT_GlyphSlot slot = face->glyph;
    FT_Bitmap *bitmap = &slot->bitmap;
    /* Rows padded to 4 bytes: 1 bit a pixel high bit leftmost, or a byte a pixel. */
    uint32_t pitch = format == GGO_BITMAP ? (bitmap->width + 31) / 32 * 4 : (bitmap->width + 3) & ~3u;
    result = pitch * bitmap->rows;
    gm->gmBlackBoxX = bitmap->width;
    gm->gmBlackBoxY = bitmap->rows;
    gm->x = slot->bitmap_left;
    gm->y = slot->bitmap_top;
    gm->gmCellIncX = (int16_t)((slot->advance.x + 32) >> 6);
    gm->gmCellIncY = 0;
    if (cb != 0 && buf != NULL) {
      if (cb < result) {
        result = GDI_ERROR;
      } else {
        memset(buf, 0, result);
        for (uint32_t y = 0; y < bitmap->rows; y++) {
          uint8_t *src = bitmap->buffer + (long)y * bitmap->pitch;
          uint8_t *dst = buf + y * pitch;
          if (format == GGO_BITMAP) {
            memcpy(dst, src, (bitmap->width + 7) / 8);
          } else {
            /* FreeType's 256 levels to GDI's 0 to 64 */
            for (uint32_t x = 0; x < bitmap->width; x++) dst[x] = (uint8_t)((src[x] * 64 + 127) / 255);
          }
        }
      }
    }
  }
  pthread_mutex_unlock(&lock);
  return result;
}

int GetTextMetrics(void *hdc, TEXTMETRICA *tm)
{
  pthread_mutex_lock(&lock);
  FT_Face face = faceForDc(hdc);
  if (face != NULL) {
    FT_Size_Metrics *metrics = &face->size->metrics;
    TT_OS2 *os2 = FT_Get_Sfnt_Table(face, FT_SFNT_OS2);
    memset(tm, 0, sizeof *tm);
    tm->tmAscent = (int32_t)((metrics->ascender + 32) >> 6);
    tm->tmDescent = (int32_t)((-metrics->descender + 32) >> 6);
    tm->tmHeight = tm->tmAscent + tm->tmDescent;
    tm->tmInternalLeading = tm->tmHeight - metrics->y_ppem;
    tm->tmMaxCharWidth = (int32_t)((metrics->max_advance + 32) >> 6);
    if (os2 != NULL && os2->version != 0xFFFF) {
      tm->tmAveCharWidth = (int32_t)((FT_MulFix(os2->xAvgCharWidth, metrics->x_scale) + 32) >> 6);
      tm->tmWeight = os2->usWeightClass;
    } else {
      /* No OS/2 table: the advance of 'x' stands for the average width. */
      if (FT_Load_Char(face, 'x', FT_LOAD_DEFAULT) == 0) tm->tmAveCharWidth = (int32_t)((face->glyph->advance.x + 32) >> 6);
      tm->tmWeight = face->style_flags & FT_STYLE_FLAG_BOLD ? 700 : 400;
    }
    tm->tmItalic = (face->style_flags & FT_STYLE_FLAG_ITALIC) != 0;
    tm->tmDigitizedAspectX = 96;
    tm->tmDigitizedAspectY = 96;
  }
  pthread_mutex_unlock(&lock);
  return face != NULL;
}
