/* Stand-in for PelreLin.DranoVel.Communication.Tunnel.AS.Protocol.Lib.dll, the native library that
   frames the AS/AH controller protocol (function 0x42) for ASWrapper: a request is the station
   number, the function code (two bytes, high first: 0x42 and the command), the byte count of the
   data (two bytes, high first) and the data. One instance keeps the station and its last frame. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
    uint32_t station;
    uint8_t *frame;
} TCommProc;

void *CreateTCommProcInstance(void)
{
    return calloc(1, sizeof(TCommProc));
}

void DisposeTCommProcInstance(void *instance)
{
    TCommProc *p = (TCommProc *)instance;
    if (p == NULL)
        return;
    free(p->frame);
    free(p);
}

void SetStationNumber(void *instance, uint32_t stationNumber)
{
    if (instance != NULL)
        ((TCommProc *)instance)->station = stationNumber;
}

/* The frame stays valid until the next call on the instance or its disposal. */
float ASComm(void *instance, uint16_t funcCode, const uint8_t *reg, int regLength, uint8_t **outputData, int *outputDataSize)
{
    TCommProc *p = (TCommProc *)instance;
    int length = regLength > 0 ? regLength : 0;
    *outputData = NULL;
    *outputDataSize = 0;
    if (p == NULL)
        return -1.0f;
    free(p->frame);
    p->frame = (uint8_t *)malloc(5 + length);
    if (p->frame == NULL)
        return -1.0f;
    p->frame[0] = (uint8_t)p->station;
    p->frame[1] = (uint8_t)(funcCode >> 8);
    p->frame[2] = (uint8_t)funcCode;
    p->frame[3] = (uint8_t)(length >> 8);
    p->frame[4] = (uint8_t)length;
    if (length > 0 && reg != NULL)
        memcpy(p->frame + 5, reg, length);
    *outputData = p->frame;
    *outputDataSize = 5 + length;
    return 0.0f;
}
