/* Bridge between Tao.FreeGlut 2.4 and Debian's freeglut. Tao's font handles are Windows font ids
 * (0 to 8); freeglut on X11 wants the address of its font instead, so the two font calls turn the
 * id into that address. This freeglut also hands the modifier keys (Shift, Ctrl, Alt, ...) to the
 * special-key callback as codes above GLUT_KEY_INSERT, which the freeglut 2.4 that Tao was made
 * for never sent, so the special-key callback passes on only the codes up to GLUT_KEY_INSERT.
 * Tao.FreeGlut.dll.config sends glutBitmapString, glutBitmapLength and glutSpecialFunc here. */
#include <stdint.h>

extern void *glutStrokeRoman, *glutStrokeMonoRoman, *glutBitmap9By15, *glutBitmap8By13,
    *glutBitmapTimesRoman10, *glutBitmapTimesRoman24, *glutBitmapHelvetica10,
    *glutBitmapHelvetica12, *glutBitmapHelvetica18;
void glutBitmapString(void *font, const unsigned char *string);
int glutBitmapLength(void *font, const unsigned char *string);
void glutSpecialFunc(void (*callback)(int key, int x, int y));

#define GLUT_KEY_INSERT 108

/* In Tao's order of the font ids. */
static void *const fonts[] = {
    &glutStrokeRoman, &glutStrokeMonoRoman, &glutBitmap9By15, &glutBitmap8By13,
    &glutBitmapTimesRoman10, &glutBitmapTimesRoman24, &glutBitmapHelvetica10,
    &glutBitmapHelvetica12, &glutBitmapHelvetica18
};

static void *font_of(void *id)
{
    uintptr_t n = (uintptr_t)id;
    return n < sizeof fonts / sizeof fonts[0] ? fonts[n] : id;
}

void taoGlutBitmapString(void *font, const unsigned char *string)
{
    glutBitmapString(font_of(font), string);
}

int taoGlutBitmapLength(void *font, const unsigned char *string)
{
    return glutBitmapLength(font_of(font), string);
}

static void (*special)(int key, int x, int y);

static void special_up_to_insert(int key, int x, int y)
{
    if (key <= GLUT_KEY_INSERT)
        special(key, x, y);
}

void taoGlutSpecialFunc(void (*callback)(int key, int x, int y))
{
    special = callback;
    glutSpecialFunc(callback ? special_up_to_insert : 0);
}
