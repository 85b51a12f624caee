/* Stand-in for CrcLib.dll: the two checksums the initial-value image and the OPC UA tag data carry.
   Gen_crc_32: CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320, init and final XOR 0xFFFFFFFF).
   Gen_crc_16: CRC-16 (reflected polynomial 0xA001, init 0xFFFF, as on Modbus). */
#include <stdint.h>

uint16_t Gen_crc_16(const unsigned char *input_str, int num_bytes)
{
    uint16_t crc = 0xFFFF;
    for (int i = 0; i < num_bytes; i++) {
        crc ^= input_str[i];
        for (int b = 0; b < 8; b++)
            crc = (crc & 1) ? (uint16_t)((crc >> 1) ^ 0xA001) : (uint16_t)(crc >> 1);
    }
    return crc;
}

uint32_t Gen_crc_32(const unsigned char *input_str, int num_bytes)
{
    uint32_t crc = 0xFFFFFFFFu;
    for (int i = 0; i < num_bytes; i++) {
        crc ^= input_str[i];
        for (int b = 0; b < 8; b++)
            crc = (crc & 1) ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
    }
    return crc ^ 0xFFFFFFFFu;
}
