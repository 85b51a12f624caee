/* Stand-in for SOLRADEX_SCOPE.dll, the scope library of the motion controller's oscilloscope (118
   QuamevikScopeLib): a plain stand-in. A port ID is the slot of an IP in a table; opening the
   communication opens a TCP connection to the controller; the scope's own protocol is not in the
   tree, so a capture yields no samples. The IPs come as char arrays without a terminator. */
#include <arpa/inet.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define PORTS 32
static char ips[PORTS][16];
static int sockets[PORTS], allocated[PORTS], running[PORTS];

static void read_ip(const char *text, char *ip)
{
    int n = 0;
    while (n < 15 && ((text[n] >= '0' && text[n] <= '9') || text[n] == '.')) { ip[n] = text[n]; n++; }
    ip[n] = 0;
}

static int valid(int port) { return port >= 0 && port < PORTS && ips[port][0]; }

int SOLRADEX_Set_Log_Directory(const void *path) { return 1; }
int SOLRADEX_StartDLL(void) { return 1; }
int SOLRADEX_StopDLL(void) { return 1; }

int SOLRADEX_IP_To_PortID(const char *text)
{
    char ip[16];
    read_ip(text, ip);
    for (int i = 0; i < PORTS; i++) {
        if (!ips[i][0]) strcpy(ips[i], ip);
        if (strcmp(ips[i], ip) == 0) return i;
    }
    return -1;
}

int SOLRADEX_Allocate_Scope(int port) { return valid(port) ? (allocated[port] = 1) : 0; }
int SOLRADEX_Free_Scope(int port) { if (!valid(port)) return 0; allocated[port] = 0; return 1; }

int SOLRADEX_Open_COMM_HLLTTCP(const char *server_ip, int server_port)
{
    int port = SOLRADEX_IP_To_PortID(server_ip);
    if (port < 0 || !allocated[port]) return 0;
    struct sockaddr_in address = { .sin_family = AF_INET, .sin_port = htons((unsigned short)server_port) };
    int s = socket(AF_INET, SOCK_STREAM, 0);
    if (s < 0 || inet_pton(AF_INET, ips[port], &address.sin_addr) != 1 || connect(s, (struct sockaddr *)&address, sizeof address) != 0) {
        if (s >= 0) close(s);
        return 0;
    }
    sockets[port] = s + 1;
    return 1;
}

int SOLRADEX_Close_COMM(int port)
{
    if (!valid(port) || !sockets[port]) return 0;
    close(sockets[port] - 1);
    sockets[port] = running[port] = 0;
    return 1;
}

static int open_port(int port) { return valid(port) && sockets[port]; }
int SOLRADEX_Set_Device_ID(int port, int dev0, int dev1, int dev2) { return open_port(port); }
int SOLRADEX_Set_Station(int port, int station) { return open_port(port); }
int SOLRADEX_Load_Setup_From_MyScopeConfig(int port, const void *file) { return open_port(port); }
int SOLRADEX_Scope_Run(int port) { return open_port(port) ? (running[port] = 1) : 0; }
int SOLRADEX_Scope_Stop(int port) { if (!open_port(port)) return 0; running[port] = 0; return 1; }
int SOLRADEX_Get_ChDataValue_Unvisited_Size(int port, int ch) { return 0; }
int SOLRADEX_Get_ChDataValue_Fix_N_Auto_Next(int port, int ch, int size, double *values) { return open_port(port) && running[port]; }
