/*
 * Stand-in for the host proofreading tool's history DLL, the file that GalsaNexDll.GALSANEX_DLL
 * names. The host can't be had, so this plain replacement lets the viewer run on Windows (or under
 * Wine): it exports every function GalsaNexDll imports and keeps its data in files in the folder
 * it is loaded from.
 *   history.txt       UTF-8, one record a line, tab-separated: time (seconds since 1970-01-01
 *                     UTC), kind, confirmation flag (1 new, 0 past), comment, target, preceding
 *                     text, following text, application path, then each suggested replacement
 *   explanations.txt  UTF-8, kind<TAB>explanation
 *   settings.ini      the enabled and notification settings, the window position and size and the
 *                     registered window handle
 * PH_PostProofWindowUpdate, for rundll32, stands for the host's notice after it records history.
 * Build: x86_64-w64-mingw32-gcc -shared -o IXTABEX36PH.DLL history_dll.c -lole32 -luser32
 */
#include <windows.h>
#include <objbase.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <wchar.h>

#define EXPORT __declspec(dllexport)

/* history.txt の 1 行の欄: 時刻・種類・確認フラグのあとに文字列が並び、その後ろが置換語句 */
#define MAX_FIELDS 64
enum { COMMENT, TARGET, PRECEDING, FOLLOWING, APPLICATION, TEXT_COUNT };
#define FIRST_TEXT 3
#define FIRST_SUGGESTION (FIRST_TEXT + TEXT_COUNT)

/* 校正履歴レコード。履歴データ・レコードのハンドル・置換語句のハンドルがそれぞれ参照を持つ */
typedef struct
{
    LONG refs;
    LONGLONG time;
    int kind;
    BOOL flag;
    WCHAR *texts[TEXT_COUNT];
    int count;
    WCHAR **suggestions;
} RECORD;

/* 校正履歴データ */
typedef struct
{
    int size;
    RECORD **records;
} HISTORY;

/* DLL を読み込んだフォルダ (末尾は \) */
static WCHAR gFolder[MAX_PATH];

BOOL WINAPI DllMain(HINSTANCE aInstance, DWORD aReason, LPVOID aReserved)
{
    if (aReason == DLL_PROCESS_ATTACH)
    {
        GetModuleFileNameW(aInstance, gFolder, MAX_PATH);
        WCHAR *hSeparator = wcsrchr(gFolder, L'\\');
        if (hSeparator)
        {
            hSeparator[1] = 0;
        }
    }
    return TRUE;
}

/* DLL と同じフォルダにあるファイルのパス */
static void path_of(LPCWSTR aName, WCHAR *aPath)
{
    _snwprintf(aPath, MAX_PATH * 2, L"%ls%ls", gFolder, aName);
}

/* ファイル全体を 0 終端の文字列として読む (UTF-8 の BOM は除く)。読めなければ NULL */
static char *read_file(LPCWSTR aName)
{
    WCHAR hPath[MAX_PATH * 2];
    path_of(aName, hPath);
    FILE *hFile = _wfopen(hPath, L"rb");
    if (!hFile)
    {
        return NULL;
    }
    fseek(hFile, 0, SEEK_END);
    long hSize = ftell(hFile);
    fseek(hFile, 0, SEEK_SET);
    char *hText = malloc(hSize + 1);
    hSize = (long)fread(hText, 1, hSize, hFile);
    fclose(hFile);
    hText[hSize] = 0;
    if (hSize >= 3 && memcmp(hText, "\xEF\xBB\xBF", 3) == 0)
    {
        memmove(hText, hText + 3, hSize - 2);
    }
    return hText;
}

/* *aCursor から 1 行を切り出す (改行は除く)。次の行へ進め、行がなければ NULL */
static char *next_line(char **aCursor)
{
    char *hLine = *aCursor;
    if (!hLine || !*hLine)
    {
        return NULL;
    }
    char *hEnd = strchr(hLine, '\n');
    *aCursor = hEnd ? hEnd + 1 : NULL;
    if (hEnd)
    {
        *hEnd = 0;
    }
    size_t hLength = strlen(hLine);
    if (hLength && hLine[hLength - 1] == '\r')
    {
        hLine[hLength - 1] = 0;
    }
    return hLine;
}

/* 行を TAB で aMax 個までの欄に分け、欄の数を返す */
static int split(char *aLine, char **aFields, int aMax)
{
    int hCount = 0;
    aFields[hCount++] = aLine;
    for (char *p = aLine; *p && hCount < aMax; p++)
    {
        if (*p == '\t')
        {
            *p = 0;
            aFields[hCount++] = p + 1;
        }
    }
    return hCount;
}

/* UTF-8 を UTF-16 に変換する */
static WCHAR *widen(const char *aText)
{
    int hLength = MultiByteToWideChar(CP_UTF8, 0, aText, -1, NULL, 0);
    WCHAR *hText = malloc(hLength * sizeof(WCHAR));
    MultiByteToWideChar(CP_UTF8, 0, aText, -1, hText, hLength);
    return hText;
}

/* 呼び出し側のマーシャラが CoTaskMemFree で解放する文字列の複製 */
static LPWSTR hand_out(const WCHAR *aText)
{
    if (!aText)
    {
        return NULL;
    }
    size_t hSize = (wcslen(aText) + 1) * sizeof(WCHAR);
    LPWSTR hCopy = CoTaskMemAlloc(hSize);
    memcpy(hCopy, aText, hSize);
    return hCopy;
}

/* settings.ini の値を読む。保存されていなければ FALSE */
static BOOL get_setting(LPCWSTR aKey, LONGLONG *aValue)
{
    WCHAR hPath[MAX_PATH * 2], hText[32];
    path_of(L"settings.ini", hPath);
    if (!GetPrivateProfileStringW(L"Settings", aKey, L"", hText, 32, hPath))
    {
        return FALSE;
    }
    *aValue = _wtoi64(hText);
    return TRUE;
}

/* settings.ini に値を保存する */
static void set_setting(LPCWSTR aKey, LONGLONG aValue)
{
    WCHAR hPath[MAX_PATH * 2], hText[32];
    path_of(L"settings.ini", hPath);
    _snwprintf(hText, 32, L"%lld", aValue);
    WritePrivateProfileStringW(L"Settings", aKey, hText, hPath);
}

/* 2 つの値がどちらも保存されていれば引数に入れて TRUE、でなければ引数はそのまま */
static BYTE get_pair(LPCWSTR aKey1, LPCWSTR aKey2, int *aValue1, int *aValue2)
{
    LONGLONG hValue1, hValue2;
    if (!get_setting(aKey1, &hValue1) || !get_setting(aKey2, &hValue2))
    {
        return FALSE;
    }
    *aValue1 = (int)hValue1;
    *aValue2 = (int)hValue2;
    return TRUE;
}

static void release(RECORD *aRecord)
{
    if (InterlockedDecrement(&aRecord->refs) > 0)
    {
        return;
    }
    for (int i = 0; i < TEXT_COUNT; i++)
    {
        free(aRecord->texts[i]);
    }
    for (int i = 0; i < aRecord->count; i++)
    {
        free(aRecord->suggestions[i]);
    }
    free(aRecord->suggestions);
    free(aRecord);
}

/* エンジンは状態を持たない。NULL でないハンドルを返す */
EXPORT void *PH_CreateEngine(void)
{
    return calloc(1, 1);
}

EXPORT void PH_DestroyEngine(void *aEngine)
{
    free(aEngine);
}

EXPORT BYTE PH_GetEnabledSetting(void *aEngine)
{
    LONGLONG hValue = 1;
    get_setting(L"Enabled", &hValue);
    return hValue != 0;
}

EXPORT void PH_SetEnabledSetting(void *aEngine, BOOL aEnabled)
{
    set_setting(L"Enabled", aEnabled != 0);
}

EXPORT BYTE PH_NotificationIsEnabled(void)
{
    LONGLONG hValue = 1;
    get_setting(L"Notification", &hValue);
    return hValue != 0;
}

EXPORT void PH_SetNotiycationEnabled(BOOL aEnabled)
{
    set_setting(L"Notification", aEnabled != 0);
}

/* history.txt を読み直して校正履歴データを作る。読めなければ NULL */
EXPORT void *PH_UpdateAndGetHistoryData(void *aEngine)
{
    char *hText = read_file(L"history.txt");
    if (!hText)
    {
        return NULL;
    }
    HISTORY *hHistory = calloc(1, sizeof(HISTORY));
    char *hCursor = hText, *hLine;
    while ((hLine = next_line(&hCursor)))
    {
        char *hFields[MAX_FIELDS];
        int hCount = split(hLine, hFields, MAX_FIELDS);
        if (hCount < FIRST_SUGGESTION)
        {
            continue;
        }
        RECORD *hRecord = calloc(1, sizeof(RECORD));
        hRecord->refs = 1;
        hRecord->time = _atoi64(hFields[0]);
        hRecord->kind = atoi(hFields[1]);
        hRecord->flag = atoi(hFields[2]) != 0;
        for (int i = 0; i < TEXT_COUNT; i++)
        {
            hRecord->texts[i] = widen(hFields[FIRST_TEXT + i]);
        }
        hRecord->count = hCount - FIRST_SUGGESTION;
        hRecord->suggestions = calloc(hRecord->count + 1, sizeof(WCHAR *));
        for (int i = 0; i < hRecord->count; i++)
        {
            hRecord->suggestions[i] = widen(hFields[FIRST_SUGGESTION + i]);
        }
        hHistory->records = realloc(hHistory->records, (hHistory->size + 1) * sizeof(RECORD *));
        hHistory->records[hHistory->size++] = hRecord;
    }
    free(hText);
    return hHistory;
}

/* history.txt の全レコードの確認フラグを 0 にして書き直す */
EXPORT void PH_ClearConfirmationFlag(void *aEngine)
{
    char *hText = read_file(L"history.txt");
    if (!hText)
    {
        return;
    }
    WCHAR hPath[MAX_PATH * 2];
    path_of(L"history.txt", hPath);
    FILE *hFile = _wfopen(hPath, L"wb");
    if (hFile)
    {
        char *hCursor = hText, *hLine;
        while ((hLine = next_line(&hCursor)))
        {
            char *hFields[4];
            if (split(hLine, hFields, 4) == 4)
            {
                fprintf(hFile, "%s\t%s\t0\t%s\n", hFields[0], hFields[1], hFields[3]);
            }
            else
            {
                fprintf(hFile, "%s\n", hLine);
            }
        }
        fclose(hFile);
    }
    free(hText);
}

/* 履歴データを解放する。PH_GetRecord で渡したレコードは PH_ReleaseRecord まで残る */
EXPORT void *PH_ReleaseHistoryData(void *aData)
{
    HISTORY *hHistory = aData;
    for (int i = 0; i < hHistory->size; i++)
    {
        release(hHistory->records[i]);
    }
    free(hHistory->records);
    free(hHistory);
    return NULL;
}

EXPORT int PH_GetRecordSize(void *aData)
{
    return ((HISTORY *)aData)->size;
}

EXPORT void *PH_GetRecord(void *aData, int aIndex)
{
    HISTORY *hHistory = aData;
    if (aIndex < 0 || aIndex >= hHistory->size)
    {
        return NULL;
    }
    InterlockedIncrement(&hHistory->records[aIndex]->refs);
    return hHistory->records[aIndex];
}

EXPORT void PH_ReleaseRecord(void *aRecord)
{
    release(aRecord);
}

EXPORT LPWSTR PH_GetRecordComment(void *aRecord)
{
    return hand_out(((RECORD *)aRecord)->texts[COMMENT]);
}

EXPORT int PH_GetRecordHistoryKind(void *aRecord)
{
    return ((RECORD *)aRecord)->kind;
}

EXPORT LPWSTR PH_GetRecordTarget(void *aRecord)
{
    return hand_out(((RECORD *)aRecord)->texts[TARGET]);
}

/* 1 以上なら校正対象の前 (Before)、0 以下ならあと (After) の近傍文字列 */
EXPORT LPWSTR PH_GetRecordNeighbor(void *aRecord, int aPosition)
{
    return hand_out(((RECORD *)aRecord)->texts[aPosition >= 1 ? PRECEDING : FOLLOWING]);
}

/* 置換語句のハンドルはレコード自身で、参照を 1 つ持つ。置換語句がなければ NULL */
EXPORT void *PH_GetRecordCollections(void *aRecord)
{
    RECORD *hRecord = aRecord;
    if (hRecord->count == 0)
    {
        return NULL;
    }
    InterlockedIncrement(&hRecord->refs);
    return hRecord;
}

EXPORT void PH_ReleaseRecordCollections(void *aCollections)
{
    release(aCollections);
}

EXPORT int PH_GetRecordCollectionsSize(void *aCollections)
{
    return ((RECORD *)aCollections)->count;
}

EXPORT LPWSTR PH_GetRecordCollection(void *aCollections, int aIndex)
{
    return hand_out(((RECORD *)aCollections)->suggestions[aIndex]);
}

EXPORT LPWSTR PH_GetRecordApplicationInfo(void *aRecord)
{
    return hand_out(((RECORD *)aRecord)->texts[APPLICATION]);
}

EXPORT BYTE PH_GetRecordConfirmationFlag(void *aRecord)
{
    return ((RECORD *)aRecord)->flag != 0;
}

EXPORT LONGLONG PH_GetRecordTime(void *aRecord)
{
    return ((RECORD *)aRecord)->time;
}

/* explanations.txt から種類に応じた説明文を返す。なければ NULL */
EXPORT LPWSTR PH_GetExplanation(int aKind)
{
    char *hText = read_file(L"explanations.txt");
    LPWSTR hExplanation = NULL;
    char *hCursor = hText, *hLine;
    while (!hExplanation && (hLine = next_line(&hCursor)))
    {
        char *hFields[2];
        if (split(hLine, hFields, 2) == 2 && atoi(hFields[0]) == aKind)
        {
            WCHAR *hWide = widen(hFields[1]);
            hExplanation = hand_out(hWide);
            free(hWide);
        }
    }
    free(hText);
    return hExplanation;
}

EXPORT BYTE PH_GetProofWindowPosition(int *aX, int *aY)
{
    return get_pair(L"X", L"Y", aX, aY);
}

EXPORT void PH_SetProofWindowPosition(int aX, int aY)
{
    set_setting(L"X", aX);
    set_setting(L"Y", aY);
}

EXPORT BYTE PH_GetProofWindowSize(int *aWidth, int *aHeight)
{
    return get_pair(L"Width", L"Height", aWidth, aHeight);
}

EXPORT void PH_SetProofWindowSize(int aWidth, int aHeight)
{
    set_setting(L"Width", aWidth);
    set_setting(L"Height", aHeight);
}

EXPORT UINT PH_GetProofWindowUpdateMessage(void)
{
    return RegisterWindowMessageW(L"GalsaNexProofWindowUpdate");
}

EXPORT void PH_SetProofWindowHandle(HWND aWnd)
{
    set_setting(L"Window", (LONGLONG)(INT_PTR)aWnd);
}

EXPORT void PH_RemoveProofWindowHandle(void)
{
    WCHAR hPath[MAX_PATH * 2];
    path_of(L"settings.ini", hPath);
    WritePrivateProfileStringW(L"Settings", L"Window", NULL, hPath);
}

/* rundll32 から呼ぶ: 登録されたウィンドウに更新メッセージを送る (履歴を記録したあとのホストの通知の代わり) */
EXPORT void CALLBACK PH_PostProofWindowUpdate(HWND aWnd, HINSTANCE aInstance, LPSTR aCommandLine, int aShow)
{
    LONGLONG hWindow;
    if (get_setting(L"Window", &hWindow))
    {
        PostMessageW((HWND)(INT_PTR)hWindow, PH_GetProofWindowUpdateMessage(), 0, 0);
    }
}
