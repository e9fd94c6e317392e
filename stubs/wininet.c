/* Stand-in for Windows' wininet.dll, built as libwininet.so off Windows: only the eleven
 * functions that src/Module1.cs declares. Every FTP operation is handed on to libcurl. */
#include <ctype.h>
#include <curl/curl.h>
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef uint16_t WCHAR;

typedef struct
{
	int open;
	CURL *curl;
	char *url, *user, *pass;
	int passive;
	curl_off_t size;
} Handle;

/* UTF-16 to UTF-8, by iconv; the caller frees the result. */
static char *utf8(const WCHAR *w)
{
	size_t n = 0;
	while (w && w[n])
		n++;
	size_t in = n * 2, out = n * 3;
	char *s = calloc(out + 1, 1), *o = s, *i = (char *)w;
	iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
	iconv(cd, &i, &in, &o, &out);
	iconv_close(cd);
	return s;
}

static size_t swallow(char *data, size_t size, size_t n, void *user)
{
	return size * n;
}

/* Readies the connection's curl handle for ftp://server:port/path, the path percent-encoded but for '/'.
 * For a connection that is not open it gives NULL, which libcurl's calls refuse, so the operation fails. */
static CURL *request(Handle *c, const WCHAR *path)
{
	if (!c || !c->open)
		return NULL;
	char *p = utf8(path), *url = malloc(strlen(c->url) + strlen(p) * 3 + 1), *u = url + sprintf(url, "%s", c->url);
	for (unsigned char *q = (unsigned char *)p; *q; q++)
		u += sprintf(u, strchr("/-._~", *q) || (*q < 0x80 && isalnum(*q)) ? "%c" : "%%%02X", *q);
	curl_easy_reset(c->curl);
	curl_easy_setopt(c->curl, CURLOPT_URL, url);
	curl_easy_setopt(c->curl, CURLOPT_USERNAME, c->user);
	curl_easy_setopt(c->curl, CURLOPT_PASSWORD, c->pass);
	curl_easy_setopt(c->curl, CURLOPT_WRITEFUNCTION, swallow);
	/* No CWD, so that the connection stays in the login folder, where the commands' paths start. */
	curl_easy_setopt(c->curl, CURLOPT_FTP_FILEMETHOD, (long)CURLFTPMETHOD_NOCWD);
	if (!c->passive)
		curl_easy_setopt(c->curl, CURLOPT_FTPPORT, "-");
	free(p);
	free(url);
	return c->curl;
}

/* Adds the command "verb argument" to a list for CURLOPT_QUOTE. */
static struct curl_slist *append(struct curl_slist *list, const char *verb, const WCHAR *argument)
{
	char *a = utf8(argument), *line = malloc(strlen(verb) + strlen(a) + 2);
	sprintf(line, "%s %s", verb, a);
	list = curl_slist_append(list, line);
	free(a), free(line);
	return list;
}

/* Sends the commands (none: only logs in) in the login folder; fails when the server refuses one. */
static int command(Handle *c, struct curl_slist *list)
{
	CURL *curl = request(c, NULL);
	curl_easy_setopt(curl, CURLOPT_NOBODY, 1L);
	curl_easy_setopt(curl, CURLOPT_QUOTE, list);
	int ok = curl_easy_perform(curl) == CURLE_OK;
	curl_slist_free_all(list);
	return ok;
}

void *InternetOpenW(const WCHAR *agent, uint32_t accessType, const WCHAR *proxy, const WCHAR *proxyBypass, uint32_t flags)
{
	Handle *h = calloc(1, sizeof(Handle));
	h->open = 1;
	return h;
}

/* The handle itself stays allocated, so that closing it a second time fails instead of crashing. */
int InternetCloseHandle(void *handle)
{
	Handle *h = handle;
	if (!h || !h->open)
		return 0;
	h->open = 0;
	if (h->curl)
		curl_easy_cleanup(h->curl);
	return 1;
}

void *InternetConnectW(void *session, const WCHAR *server, uint16_t port, const WCHAR *user, const WCHAR *password, uint32_t service, uint32_t flags, void *context)
{
	Handle *c = calloc(1, sizeof(Handle));
	char *host = utf8(server);
	c->url = malloc(strlen(host) + 16);
	sprintf(c->url, "ftp://%s:%u/", host, port);
	free(host);
	c->user = utf8(user);
	c->pass = utf8(password);
	c->passive = (flags & 0x08000000u) != 0;
	c->curl = curl_easy_init();
	c->open = 1;
	if (command(c, NULL))
		return c;
	InternetCloseHandle(c);
	return NULL;
}

int FtpGetFileW(void *connect, const WCHAR *remoteFile, const WCHAR *newFile, int failIfExists, uint32_t attributes, uint32_t flags, void *context)
{
	char *local = utf8(newFile), *part = malloc(strlen(local) + 6);
	int ok = 0;
	sprintf(part, "%s.part", local);
	FILE *f = failIfExists && access(local, F_OK) == 0 ? NULL : fopen(part, "wb");
	if (f)
	{
		CURL *curl = request(connect, remoteFile);
		curl_easy_setopt(curl, CURLOPT_WRITEFUNCTION, fwrite);
		curl_easy_setopt(curl, CURLOPT_WRITEDATA, f);
		ok = curl_easy_perform(curl) == CURLE_OK;
		fclose(f);
		ok = ok ? rename(part, local) == 0 : (remove(part), 0);
	}
	free(local), free(part);
	return ok;
}

int FtpPutFileW(void *connect, const WCHAR *localFile, const WCHAR *newRemoteFile, uint32_t flags, void *context)
{
	char *local = utf8(localFile);
	FILE *f = fopen(local, "rb");
	free(local);
	if (!f)
		return 0;
	CURL *curl = request(connect, newRemoteFile);
	curl_easy_setopt(curl, CURLOPT_UPLOAD, 1L);
	curl_easy_setopt(curl, CURLOPT_READDATA, f);
	int ok = curl_easy_perform(curl) == CURLE_OK;
	fclose(f);
	return ok;
}

/* Looks the file up by its size; the handle only carries that size to FtpGetFileSize. */
void *FtpOpenFileW(void *connect, const WCHAR *fileName, uint32_t access, uint32_t flags, void *context)
{
	curl_off_t size = -1;
	CURL *curl = request(connect, fileName);
	curl_easy_setopt(curl, CURLOPT_NOBODY, 1L);
	if (curl_easy_perform(curl) != CURLE_OK || curl_easy_getinfo(curl, CURLINFO_CONTENT_LENGTH_DOWNLOAD_T, &size) != CURLE_OK || size < 0)
		return NULL;
	Handle *h = calloc(1, sizeof(Handle));
	h->open = 1;
	h->size = size;
	return h;
}

uint32_t FtpGetFileSize(void *file, uint32_t *sizeHigh)
{
	Handle *h = file;
	if (!h || !h->open)
		return 0xFFFFFFFFu;
	if (sizeHigh)
		*sizeHigh = (uint32_t)(h->size >> 32);
	return (uint32_t)h->size;
}

int FtpCreateDirectoryW(void *connect, const WCHAR *directory)
{
	return command(connect, append(NULL, "MKD", directory));
}

int FtpDeleteFileW(void *connect, const WCHAR *fileName)
{
	return command(connect, append(NULL, "DELE", fileName));
}

int FtpRemoveDirectoryW(void *connect, const WCHAR *directory)
{
	return command(connect, append(NULL, "RMD", directory));
}

int FtpRenameFileW(void *connect, const WCHAR *existing, const WCHAR *newName)
{
	return command(connect, append(append(NULL, "RNFR", existing), "RNTO", newName));
}
