/* Stand-in, for running DUNService under Mono on Linux, for COM activation (ole32's
 * CoCreateInstance) and for the DUNService COM server with its dial-up line. It is not the real
 * server: the line is a flag per server object, brought up by StartDUN and down by RasHangUp, and
 * the advised sinks are called as the server's connection point would call them. */
#include <stddef.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define CONNECT_E_NOCONNECTION ((HRESULT)0x80040200)
#define CONNECT_E_ADVISELIMIT ((HRESULT)0x80040201)
#define MAX_SINKS 16

static const GUID CLSID_WinInetClass = { 0x84FB84FC, 0xA7A2, 0x43D6, { 0xBD, 0xA9, 0x39, 0x4F, 0x2B, 0x65, 0xCB, 0x30 } };
static const GUID IID_IUnknown = { 0x00000000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IDispatch = { 0x00020400, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID__WinInet = { 0xF577C3C0, 0x9652, 0x466C, { 0x8C, 0xEC, 0x46, 0x8B, 0x6A, 0x17, 0xE8, 0x2B } };
static const GUID IID___WinInet = { 0x28EFFD85, 0x7240, 0x4FD4, { 0x95, 0xB1, 0xF2, 0x5D, 0x0D, 0x37, 0x17, 0xB9 } };
static const GUID IID_IConnectionPointContainer = { 0xB196B284, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };
static const GUID IID_IConnectionPoint = { 0xB196B286, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };

/* A COM interface pointer points at its vtable; these are the calls made on the sinks. */
typedef void **Unknown;
#define SINK_QUERY(p, iid, out) ((HRESULT (*)(void *, const GUID *, void **))(*(Unknown *)(p))[0])(p, iid, out)
#define SINK_RELEASE(p) ((uint32_t (*)(void *))(*(Unknown *)(p))[2])(p)
#define SINK_CALL(p, slot) ((void (*)(void *))(*(Unknown *)(p))[slot])(p)

/* One server object: its three interface heads, its reference count, its line and its sinks. */
typedef struct
{
	void **wininet;
	void **container;
	void **point;
	uint32_t refs;
	int up;
	void *sinks[MAX_SINKS];
} Server;

#define SERVER(head, field) ((Server *)((char *)(head) - offsetof(Server, field)))

static int same(const GUID *a, const GUID *b)
{
	return memcmp(a, b, sizeof(GUID)) == 0;
}

static HRESULT query(Server *s, const GUID *iid, void **out)
{
	if (same(iid, &IID_IUnknown) || same(iid, &IID_IDispatch) || same(iid, &IID__WinInet))
		*out = &s->wininet;
	else if (same(iid, &IID_IConnectionPointContainer))
		*out = &s->container;
	else if (same(iid, &IID_IConnectionPoint))
		*out = &s->point;
	else
	{
		*out = NULL;
		return E_NOINTERFACE;
	}
	s->refs++;
	return 0;
}

static uint32_t release(Server *s)
{
	uint32_t refs = --s->refs;
	if (refs == 0)
	{
		for (int i = 0; i < MAX_SINKS; i++)
			if (s->sinks[i])
				SINK_RELEASE(s->sinks[i]);
		free(s);
	}
	return refs;
}

/* Calls ConnectionMade (slot 7) or ConnectionClosed (slot 8) of __WinInet on every sink. */
static void raise(Server *s, int slot)
{
	for (int i = 0; i < MAX_SINKS; i++)
		if (s->sinks[i])
			SINK_CALL(s->sinks[i], slot);
}

static HRESULT notimpl(void)
{
	return E_NOTIMPL;
}

/* _WinInet */
static HRESULT w_query(void *self, const GUID *iid, void **out) { return query(SERVER(self, wininet), iid, out); }
static uint32_t w_addref(void *self) { return ++SERVER(self, wininet)->refs; }
static uint32_t w_release(void *self) { return release(SERVER(self, wininet)); }

static HRESULT w_RasHangUp(void *self, int16_t *result)
{
	Server *s = SERVER(self, wininet);
	*result = s->up ? -1 : 0;
	if (s->up)
	{
		s->up = 0;
		raise(s, 8);
	}
	return 0;
}

/* A NULL or empty strDUN dials the default connection. */
static HRESULT w_StartDUN(void *self, int32_t *hWnd, uint16_t **strDUN, int32_t *result)
{
	Server *s = SERVER(self, wininet);
	*result = 0;
	if (!s->up)
	{
		s->up = 1;
		raise(s, 7);
	}
	return 0;
}

static void *wininet_vtable[] =
{
	w_query, w_addref, w_release, notimpl, notimpl, notimpl, notimpl, w_RasHangUp, notimpl, w_StartDUN
};

/* IConnectionPointContainer */
static HRESULT c_query(void *self, const GUID *iid, void **out) { return query(SERVER(self, container), iid, out); }
static uint32_t c_addref(void *self) { return ++SERVER(self, container)->refs; }
static uint32_t c_release(void *self) { return release(SERVER(self, container)); }

static HRESULT c_FindConnectionPoint(void *self, const GUID *iid, void **out)
{
	if (!same(iid, &IID___WinInet))
	{
		*out = NULL;
		return CONNECT_E_NOCONNECTION;
	}
	return query(SERVER(self, container), &IID_IConnectionPoint, out);
}

static void *container_vtable[] = { c_query, c_addref, c_release, notimpl, c_FindConnectionPoint };

/* IConnectionPoint */
static HRESULT p_query(void *self, const GUID *iid, void **out) { return query(SERVER(self, point), iid, out); }
static uint32_t p_addref(void *self) { return ++SERVER(self, point)->refs; }
static uint32_t p_release(void *self) { return release(SERVER(self, point)); }

static HRESULT p_Advise(void *self, void *sink, uint32_t *cookie)
{
	Server *s = SERVER(self, point);
	for (int i = 0; i < MAX_SINKS; i++)
	{
		if (!s->sinks[i])
		{
			HRESULT hr = SINK_QUERY(sink, &IID___WinInet, &s->sinks[i]);
			*cookie = hr == 0 ? i + 1 : 0;
			return hr;
		}
	}
	*cookie = 0;
	return CONNECT_E_ADVISELIMIT;
}

static HRESULT p_Unadvise(void *self, uint32_t cookie)
{
	Server *s = SERVER(self, point);
	if (cookie < 1 || cookie > MAX_SINKS || !s->sinks[cookie - 1])
		return CONNECT_E_NOCONNECTION;
	SINK_RELEASE(s->sinks[cookie - 1]);
	s->sinks[cookie - 1] = NULL;
	return 0;
}

static void *point_vtable[] = { p_query, p_addref, p_release, notimpl, notimpl, p_Advise, p_Unadvise, notimpl };

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out)
{
	*out = NULL;
	if (!same(clsid, &CLSID_WinInetClass))
		return REGDB_E_CLASSNOTREG;
	Server *s = calloc(1, sizeof(Server));
	s->wininet = wininet_vtable;
	s->container = container_vtable;
	s->point = point_vtable;
	s->refs = 1;
	HRESULT hr = query(s, iid, out);
	release(s);
	return hr;
}
