/* Stand-in for AH10EN-5A.dll, the module's native configuration dialog: there is no dialog to
 * show here, so each call states on standard output what it was given and returns. */
#include <stdio.h>

static int inLenMax = -1, outLenMax = -1;

void SetDataExchangeLenMax_10EN(int inLen, int outLen)
{
    inLenMax = inLen;
    outLenMax = outLen;
}

void ClearDataExchangeLenMax_10EN(void)
{
    inLenMax = outLenMax = -1;
}

void ShowDialog_10EN(const char *projPath, const char *modPos, int commgrPort, int langID, int fwVer)
{
    printf("ShowDialog_10EN project=%s module=%s port=%d language=%d firmware=0x%X", projPath, modPos, commgrPort, langID, fwVer);
    if (inLenMax >= 0)
        printf(" inLenMax=%d outLenMax=%d", inLenMax, outLenMax);
    printf("\n");
    fflush(stdout);
}
