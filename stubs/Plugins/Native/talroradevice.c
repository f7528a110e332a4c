/* Stands in for the game's iOS native layer (HttpRequestClient_*, MailClientView_*, KKTwitter_*) that DllImport("__Internal") reaches. */
#include <stdlib.h>
#include <string.h>

/* .NET marshals a C# bool as a 4-byte int (Win32 BOOL) and frees a returned string with free(). */
typedef int BOOL;

/* HTTP request: no network and no response cache on this device: a started request finishes at once, empty. */
enum { REQUEST_IDLE = 0, REQUEST_RUNNING = 1, REQUEST_DONE = 2, REQUEST_FAILED = 3 };

typedef struct
{
	int work;
} HttpRequest;

void *HttpRequestClient_initWithURL(const char *url, const char *key)
{
	HttpRequest *request = calloc(1, sizeof(HttpRequest));
	return request;
}

BOOL HttpRequestClient_start(void *instance)
{
	if (instance == NULL)
	{
		return 0;
	}
	((HttpRequest *)instance)->work = REQUEST_DONE;
	return 1;
}

void HttpRequestClient_cancel(void *instance)
{
	if (instance != NULL)
	{
		((HttpRequest *)instance)->work = REQUEST_FAILED;
	}
}

BOOL HttpRequestClient_setMethod(void *instance, const char *get_or_post)
{
	return instance != NULL;
}

BOOL HttpRequestClient_setHeader(void *instance, const char *headerField, const char *value)
{
	return instance != NULL;
}

BOOL HttpRequestClient_setBody(void *instance, const char *body)
{
	return instance != NULL;
}

BOOL HttpRequestClient_setBodyWithData(void *instance, const unsigned char *body)
{
	return instance != NULL;
}

void HttpRequestClient_release(void *instance)
{
	free(instance);
}

int HttpRequestClient_getRequestWork(void *instance)
{
	return instance == NULL ? REQUEST_FAILED : ((HttpRequest *)instance)->work;
}

/* The caller frees *res with free() (Marshal.FreeHGlobal); an empty answer is NULL and 0. */
void HttpRequestClient_getResultData(void **res, int *res_size, void *instance)
{
	*res = NULL;
	*res_size = 0;
}

void HttpRequestClient_setEnableLogging(BOOL flag)
{
}

void HttpRequestClient_removeAllCachedResponses(void)
{
}

/* Mail dialog: no mail account: the dialog closes at once and nothing is sent. */
typedef struct
{
	BOOL finished;
	BOOL completed;
} MailClientView;

void *MailClientView_initWithParentView(void)
{
	MailClientView *view = calloc(1, sizeof(MailClientView));
	view->finished = 1;
	return view;
}

void MailClientView_release(void *instance)
{
	free(instance);
}

void MailClientView_popUpMailDialog(void *instance, const char *recipients, const char *message, const char *subject, const char *imagePath)
{
	if (instance != NULL)
	{
		((MailClientView *)instance)->finished = 1;
		((MailClientView *)instance)->completed = 0;
	}
}

BOOL MailClientView_isMailDialogFinished(void *instance)
{
	return instance == NULL || ((MailClientView *)instance)->finished;
}

BOOL MailClientView_isMailDialogCompleted(void *instance)
{
	return instance != NULL && ((MailClientView *)instance)->completed;
}

/* Twitter: no account on this device: signing in fails, nobody is ever signed in. */
enum { LOGIN_NONE = 0, LOGIN_START = 1, LOGIN_LOGIN = 2, LOGIN_ERROR = 3, LOGIN_CANCEL = 4, LOGIN_LOGOUT = 5 };

typedef struct
{
	int loginWork;
} KKTwitter;

void *KKTwitter_initWithParentView(const char *consumerKey, const char *consumerSecret)
{
	KKTwitter *twitter = calloc(1, sizeof(KKTwitter));
	return twitter;
}

void KKTwitter_signIn(void *instance, const char *callbackUrl, const char *keychainName)
{
	if (instance != NULL)
	{
		((KKTwitter *)instance)->loginWork = LOGIN_ERROR;
	}
}

void KKTwitter_signOut(void *instance, const char *keychainName)
{
	if (instance != NULL)
	{
		((KKTwitter *)instance)->loginWork = LOGIN_LOGOUT;
	}
}

int KKTwitter_nLoginWork(void *instance)
{
	return instance == NULL ? LOGIN_ERROR : ((KKTwitter *)instance)->loginWork;
}

char *KKTwitter_getAccessToken(void *instance)
{
	return strdup("");
}

char *KKTwitter_getAccessSecret(void *instance)
{
	return strdup("");
}

BOOL KKTwitter_IsLogin(void *instance, const char *keychainName)
{
	return 0;
}
