/* Bridge for Tao.FreeGlut's font handles, which are Windows font ids (0 to 8). freeglut on X11
 * wants the address of its font instead, so these two turn the id into that address and call
 * freeglut. Tao.FreeGlut.dll.config sends glutBitmapString and glutBitmapLength here. */
#include <stdint.h>

extern void *glutStrokeRoman, *glutStrokeMonoRoman, *glutBitmap9By15, *glutBitmap8By13,
    *glutBitmapTimesRoman10, *glutBitmapTimesRoman24, *glutBitmapHelvetica10,
    *glutBitmapHelvetica12, *glutBitmapHelvetica18;
void glutBitmapString(void *font, const unsigned char *string);
int glutBitmapLength(void *font, const unsigned char *string);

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
