/*
 * Stand-in for the native firewall client libcvDM2MRetrieveIndexingMetaData.so, which asks the
 * network layer whether a client sits behind a firewall and sets up local tunnels to it. This
 * machine has no firewall layer: every client is reported as not firewalled, and a tunnel request
 * sets up nothing and leaves the port as the caller gave it.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
    char *instanceName;
} FwClient;

static void writeMessage(char *buffer, uint32_t size, const char *text)
{
    if (buffer == NULL || size == 0)
        return;
    strncpy(buffer, text, size - 1);
    buffer[size - 1] = '\0';
}

void *createManagedCvFwClient(const char *instanceName)
{
    FwClient *client = (FwClient *)calloc(1, sizeof(FwClient));
    if (client != NULL && instanceName != NULL)
        client->instanceName = strdup(instanceName);
    return client;
}

/* Returns 0: the request was handled; *dynamicPort stays as given, since no tunnel is set up. */
int ManagedSetupTPPM(void *client, const char *proxyClient, uint32_t port, const char *server,
                     char *errMessage, uint32_t *dynamicPort, uint32_t sizeOfErrorBuffer)
{
    (void)proxyClient;
    (void)port;
    (void)server;
    (void)dynamicPort;
    if (client == NULL)
    {
        writeMessage(errMessage, sizeOfErrorBuffer, "invalid firewall client handle");
        return -1;
    }
    writeMessage(errMessage, sizeOfErrorBuffer, "no firewall route: no tunnel set up");
    return 0;
}

/* Returns 0 (not firewalled), or -1 when the handle is missing. */
int ManagedIsFirewalled(void *client, const char *clientName, const char *hostName,
                        char *errMsg, uint32_t sizeOfErrorBuffer)
{
    (void)clientName;
    (void)hostName;
    if (client == NULL)
    {
        writeMessage(errMsg, sizeOfErrorBuffer, "invalid firewall client handle");
        return -1;
    }
    writeMessage(errMsg, sizeOfErrorBuffer, "");
    return 0;
}

void deleteManagedCvFwClient(void *client)
{
    if (client != NULL)
    {
        free(((FwClient *)client)->instanceName);
        free(client);
    }
}
