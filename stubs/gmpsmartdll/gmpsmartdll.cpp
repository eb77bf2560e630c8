// Stand-in for GMPSmartDLL.dll, the device library of a fiscal cash register (ECR, "ÖKC"), and for
// the ECR behind it. Plain and in memory: every answer is computed from what was sent and from
// the state built by earlier calls. What the ECR would print is appended as UTF-8 text to a
// "paper" file. Settings (environment, read at each use):
//   GMP_STUB_PASSWORD       supervisor password            (default "0000")
//   GMP_STUB_PAPER          paper file                     (default "ecr-paper.txt")
//   GMP_STUB_RECEIPT_LIMIT  receipt limit in kuruş         (default 500000)
// Build: g++ -std=c++17 -shared -fPIC -O1 -o GMPSmartDLL.dll gmpsmartdll.cpp
// JSON exports: Json_<name>(request, out, outLen); the request's keys are the C# wrapper's
// parameter names, the answer's keys the ref/out parameters it fills; byte[] travel as base64.
// Batch: each prepare_* writes [4-byte little-endian length][{"cmd":..,"a":{..}}].
#include <nlohmann/json.hpp>
#include <algorithm>
#include <cstdint>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <ctime>
#include <map>
#include <mutex>
#include <string>
#include <vector>

using json = nlohmann::json;
using std::string;
using std::to_string;
using std::vector;
typedef vector<uint8_t> Bytes;

#define EXPORT extern "C" __attribute__((visibility("default")))

enum : uint32_t {
    OK = 0, E_HANDLE = 0x0801, E_PARAM = 0x0802, E_NOTFOUND = 0x0803, E_ORDER = 0x0804, E_UNPAID = 0x0805,
    E_NOTPAIRED = 0x0806, E_LIMIT = 0x0813, E_HEADER = 0x081E, E_UNFINISHED = 0x0820, E_BANK = 0x0826, E_PASSWORD = 0x0830
};

// ---------------------------------------------------------------- settings, base64, JSON access

static string env(const char* key, const char* def) { const char* v = getenv(key); return v && *v ? v : def; }

static const char B64[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

static string b64(const Bytes& d)
{
    string s;
    for (size_t i = 0; i < d.size(); i += 3) {
        uint32_t n = d[i] << 16 | (i + 1 < d.size() ? d[i + 1] << 8 : 0) | (i + 2 < d.size() ? d[i + 2] : 0);
        s += B64[n >> 18 & 63];
        s += B64[n >> 12 & 63];
        s += i + 1 < d.size() ? B64[n >> 6 & 63] : '=';
        s += i + 2 < d.size() ? B64[n & 63] : '=';
    }
    return s;
}
static string b64s(const string& s) { return b64(Bytes(s.begin(), s.end())); }

static Bytes unb64(const string& s)
{
    Bytes d;
    uint32_t n = 0;
    int bits = 0;
    for (char c : s) {
        const char* p = c ? strchr(B64, c) : nullptr;
        if (!p) continue;                                   // '=', white space
        n = n << 6 | (uint32_t)(p - B64);
        if ((bits += 6) >= 8) d.push_back((uint8_t)(n >> (bits -= 8)));
    }
    return d;
}

static const json& O(const json& j, const char* k)   // an object or array member; empty when absent
{
    static const json none = json::object();
    auto it = j.is_object() ? j.find(k) : j.end();
    return j.is_object() && it != j.end() && (it->is_object() || it->is_array()) ? *it : none;
}

static int64_t N(const json& j, const char* k, int64_t def = 0)   // a number; missing or null means def
{
    if (!j.is_object()) return def;
    auto it = j.find(k);
    if (it == j.end()) return def;
    if (it->is_number_unsigned()) return (int64_t)it->get<uint64_t>();
    if (it->is_number_integer()) return it->get<int64_t>();
    if (it->is_number_float()) return (int64_t)it->get<double>();
    return it->is_boolean() ? it->get<bool>() : def;
}

static string cut(const string& s) { return s.substr(0, s.find('\0')); }
static string S(const json& j, const char* k)
{
    auto it = j.is_object() ? j.find(k) : j.end();
    return j.is_object() && it != j.end() && it->is_string() ? cut(it->get<string>()) : "";
}
static Bytes B(const json& j, const char* k) { return unb64(S(j, k)); }
static string BT(const json& j, const char* k) { Bytes b = B(j, k); return cut(string(b.begin(), b.end())); }
static string str(const char* s) { return s ? s : ""; }

// ---------------------------------------------------------------- clock and paper

static string fmtTime(time_t t, const char* f) { char b[64]; strftime(b, sizeof b, f, localtime(&t)); return b; }
static string now(const char* f) { return fmtTime(time(nullptr), f); }

static string mon(int64_t v)
{
    char b[40];
    snprintf(b, sizeof b, "%s%lld,%02lld", v < 0 ? "-" : "", (long long)(llabs(v) / 100), (long long)(llabs(v) % 100));
    return b;
}

static string hex(const uint8_t* p, size_t n)
{
    string s;
    char b[4];
    for (size_t i = 0; i < n; i++) { snprintf(b, sizeof b, "%02X", p[i]); s += b; }
    return s;
}

static size_t ulen(const string& s) { size_t n = 0; for (unsigned char c : s) n += (c & 0xC0) != 0x80; return n; }
static string pad(const string& a, const string& b) { size_t n = ulen(a) + ulen(b); return a + string(n < 40 ? 40 - n : 1, ' ') + b + "\n"; }
static string center(const string& s) { size_t n = ulen(s); return string(n < 40 ? (40 - n) / 2 : 0, ' ') + s + "\n"; }
static string rule(char c) { return string(40, c) + "\n"; }

static void paper(const string& text)
{
    FILE* f = fopen(env("GMP_STUB_PAPER", "ecr-paper.txt").c_str(), "a");
    if (!f) return;
    fputs(text.c_str(), f);
    fclose(f);
}
static void note(const string& what) { paper(rule('-') + center(what) + center(now("%d.%m.%Y %H:%M")) + rule('-')); }

// ---------------------------------------------------------------- the ECR's tables

struct Dept { string name; int tax, unit; int64_t price, limit; };
struct Plu { string barcode, name; int dept, unit; uint32_t flag; int64_t amount[3]; int currency[3]; vector<int> groups; };
struct Currency { int code; const char* name; int64_t rate; };   // rate: kuruş for 1.00 of it
struct App { int bkm, app, type; const char* name; };
struct Service { int app, id; const char* name; };
struct PayType { int code; const char* name; int bucket; };      // bucket: slot in the Z report's "other", -1 none

static const char* SERIAL = "JHWE20000079";
static const int HEADER_CAPACITY = 50;
static const int64_t EKU_CAPACITY = 8 << 20;
static const int taxRates[8] = {0, 100, 800, 1800, 2000, 1000, 0, 0};
static vector<Dept> depts = {
    {"GIDA", 2, 1, 100, 100000000}, {"EKMEK", 1, 1, 1000, 100000000}, {"ICECEK", 3, 1, 0, 100000000},
    {"TEMIZLIK", 4, 1, 0, 100000000}, {"KIRTASIYE", 4, 1, 0, 100000000}, {"GIYIM", 5, 1, 0, 100000000},
    {"MEYVE SEBZE", 2, 2, 0, 100000000}, {"ET URUNLERI", 2, 2, 0, 100000000}, {"SARKUTERI", 2, 2, 0, 100000000},
    {"HIZMET", 4, 1, 0, 100000000}, {"MUHTELIF", 3, 1, 0, 100000000}, {"VERGISIZ", 0, 1, 0, 100000000}};
static const vector<Plu> plus = {
    {"8690000000011", "SU 0.5 LT", 2, 1, 0, {150, 125, 0}, {949, 949, 0}, {1}},
    {"8690000000028", "EKMEK 350 GR", 1, 1, 0, {1000, 0, 0}, {949, 0, 0}, {2}},
    {"8690000000035", "BEYAZ PEYNIR KG", 8, 2, 0, {25000, 23000, 0}, {949, 949, 0}, {2, 3}}};
static const vector<std::pair<int, const char*>> pluGroups = {{1, "ICECEKLER"}, {2, "TEMEL GIDA"}, {3, "SUT URUNLERI"}};
static const vector<Currency> currencies = {{949, "TL", 100}, {840, "USD", 3250}, {978, "EUR", 3500}, {826, "GBP", 4100}};
static const vector<std::pair<int, const char*>> cashiers = {{1, "KASIYER 1"}, {2, "KASIYER 2"}, {3, "YONETICI"}};
static const vector<App> apps = {{10, 1, 1, "ORNEK BANKASI"}, {20, 2, 1, "DENEME BANKASI"}, {90, 9, 9, "SADAKAT PUAN"},
                                 {91, 11, 9, "HEDIYE PUAN"}};
static const vector<Service> services = {{9, 1, "PUAN SORGULAMA"}, {9, 2, "KAMPANYA"}, {9, 3, "PUAN INDIRIMI"}};
static const PayType payTypes[] = {
    {1, "NAKİT", -1}, {2, "HEDİYE ÇEKİ", 1}, {3, "YEMEK ÇEKİ", -1}, {4, "KREDİ KARTI", -1}, {5, "MOBİL ÖDEME", 0},
    {6, "İKRAM", 2}, {7, "ÖDEMESİZ", 3}, {8, "ÖDEME UYGULAMASI", 0}, {9, "KAPORA", 4}, {10, "PUAN", 5},
    {11, "GİDER PUSULASI", 6}, {12, "AÇIK HESAP", -1}, {16, "BANKA KARTI", -1}};

struct Header { string f[10]; };   // in the order of HEADER_KEYS
static const char* HEADER_KEYS[10] = {"szMerchName1", "szMerchName2", "szMerchAddr1", "szMerchAddr2", "szMerchAddr3",
                                      "VATOffice", "VATNumber", "MersisNo", "TicariSicilNo", "WebAddress"};
static vector<Header> headers = {{{"ORNEK MAGAZACILIK A.S.", "MERKEZ SUBE", "ATATURK CAD. NO:1", "KADIKOY", "ISTANBUL",
                                   "KADIKOY", "1234567890", "0123456789012345", "123456", "www.ornek.com.tr"}}};

static const Currency* currency(int code)
{
    for (const Currency& c : currencies) if (c.code == (code ? code : 949)) return &c;
    return nullptr;
}
static const App* app(int id, bool bank)   // a bank by BKM id, or a VAS application by BKM or app id
{
    for (const App& a : apps)
        if (bank ? (a.type != 9 && a.bkm == id) : (a.type != 1 && (a.bkm == id || a.app == id))) return &a;
    return nullptr;
}
static const PayType* payType(int code)
{
    for (const PayType& p : payTypes) if (p.code == code) return &p;
    return nullptr;
}
// ---------------------------------------------------------------- transactions

struct Item { int type, sub, dept, rate; int64_t price, count, prec, total, dec, inc; uint32_t flag; string name, barcode; vector<string> info; };
struct Pay { int type, sub, cur, inst; int64_t amount, tl; string bank, auth, pan, exp, holder, err, errMsg, appErr, appErrMsg; };
struct Loyal { int app, id; string name, customer; };
struct Trx {
    uint64_t h = 0; bool bg = false; int state = 0;      // 0 open, 1 closed, 2 voided
    int step = 0;                                       // 1 totals, 2 before MF, 3 MF printed
    int type = 0; bool header = false;
    uint8_t uid[24]; string tsm; uint64_t flags = 0, jump = 0;
    uint32_t zno = 0, fno = 0; time_t when = 0;
    vector<Item> items; vector<Pay> pays; vector<Loyal> loyal; vector<string> info, msgs;
    int64_t tdec = 0, tinc = 0, special = 0, avans = 0, kasaPay = 0, invoice = 0;
    int ndec = 0, ninc = 0, nloyalty = 0;
    bool failed = false; Pay fail;                      // a refused bank payment, shown in that answer only
};

static std::recursive_mutex mtx;
#define LOCK std::lock_guard<std::recursive_mutex> lock(mtx)
static bool paired = false;
static std::map<uint64_t, Trx> trxs;
static uint64_t nextHandle = 1;
static uint32_t zNo = 1, fCounter = 0, uidCounter = 0, cardCounter = 0, stanCounter = 0, reportsToday = 0;
static int64_t cumAmount = 0, cumTax = 0;
static std::map<int, std::pair<int, int64_t>> bankBatch;    // BKM id -> count, amount since the last end of day
static std::map<string, Bytes> files;                       // by path from the root, e.g. "BITMAP/LOGO.BMP"
struct Eku { uint32_t z, f; int type; int64_t amount; time_t when; string text; };
static vector<Eku> eku;                                     // receipts printed with MF, all days
struct ZRec { uint32_t z; time_t when; int64_t daily, tax; string text; };
static vector<ZRec> zHistory;

static bool content(const Trx& t) { return !t.items.empty() || !t.pays.empty() || t.special || t.invoice; }
static int64_t itemsNet(const Trx& t) { int64_t s = 0; for (const Item& i : t.items) s += i.total - i.dec + i.inc; return s; }
static int64_t total(const Trx& t) { return itemsNet(t) - t.tdec + t.tinc + t.special; }
static int64_t due(const Trx& t) { return t.invoice ? t.invoice : total(t); }
static int64_t paid(const Trx& t) { int64_t s = 0; for (const Pay& p : t.pays) s += p.tl; return s; }
static int64_t cashBack(const Trx& t) { return std::max<int64_t>(0, paid(t) - due(t)); }
static int64_t scaleOf(int64_t prec) { int64_t s = 1; while (prec-- > 0) s *= 10; return s; }
static int64_t ekuUsed() { int64_t n = 0; for (const Eku& e : eku) n += e.text.size(); return n; }

static int64_t taxOf(const Trx& t)   // VAT inside the prices, ticket adjustments spread over the items
{
    double net = (double)itemsNet(t), tax = 0;
    for (const Item& i : t.items)
        if (i.rate > 0) tax += (double)(i.total - i.dec + i.inc) * i.rate / (10000 + i.rate);
    return net > 0 ? (int64_t)(tax * (net - t.tdec + t.tinc) / net + 0.5) : 0;
}

static const char* typeName(int type)
{
    switch (type) {
    case 1: return "SATIŞ FİŞİ"; case 2: return "FATURA"; case 3: return "İADE"; case 5: return "TAX FREE";
    case 6: return "OTOPARK GİRİŞ"; case 21: return "MÜŞTERİ AVANSI"; case 22: return "KASA AVANS";
    case 23: return "ÖDEME"; case 24: return "CARİ HESAP TAHSİLAT"; default: return nullptr;
    }
}

static Trx* find(uint64_t h, bool openOnly = true)
{
    auto it = trxs.find(h);
    return it == trxs.end() || (openOnly && it->second.state != 0) ? nullptr : &it->second;
}

static void newUid(uint8_t* u)   // date and time, Z number, next receipt number, a counter, the ECR serial
{
    time_t t0 = time(nullptr);
    struct tm t = *localtime(&t0);
    uint32_t n = ++uidCounter, f = fCounter + 1;
    uint8_t head[14] = {(uint8_t)(t.tm_year % 100), (uint8_t)(t.tm_mon + 1), (uint8_t)t.tm_mday, (uint8_t)t.tm_hour,
                        (uint8_t)t.tm_min, (uint8_t)t.tm_sec, (uint8_t)(zNo >> 8), (uint8_t)zNo, (uint8_t)(f >> 8),
                        (uint8_t)f, (uint8_t)(n >> 24), (uint8_t)(n >> 16), (uint8_t)(n >> 8), (uint8_t)n};
    memcpy(u, head, 14);
    memcpy(u + 14, SERIAL + 2, 10);
}

static json payJson(const Pay& p)
{
    return {{"typeOfPayment", p.type}, {"subtypeOfPayment", p.sub}, {"payAmount", p.amount}, {"payAmountCurrencyCode", p.cur},
            {"stBankPayment", {{"bankName", p.bank}, {"authorizeCode", p.auth},
                               {"stCard", {{"pan", p.pan}, {"expireDate", p.exp}, {"holderName", p.holder}}},
                               {"stPaymentErrMessage", {{"ErrorCode", p.err}, {"ErrorMsg", p.errMsg},
                                                        {"AppErrorCode", p.appErr}, {"AppErrorMsg", p.appErrMsg}}}}}};
}

static json ticketJson(const Trx& t)
{
    json items = json::array(), pays = json::array(), loyal = json::array();
    for (const Item& i : t.items)
        items.push_back({{"ItemType", i.type}, {"ItemDeptIndex", i.dept}, {"ItemAmount", i.total}, {"ItemCount", i.count},
                         {"ItemCountPrecision", i.prec}, {"DecAmount", i.dec}, {"IncAmount", i.inc}, {"Name", i.name},
                         {"Barcode", i.barcode}});
    for (const Pay& p : t.pays) pays.push_back(payJson(p));
    if (t.failed) pays.push_back(payJson(t.fail));
    for (const Loyal& l : t.loyal)
        loyal.push_back({{"u16AppId", l.app}, {"ServiceId", l.id}, {"name", b64s(l.name)}, {"CustomerId", l.customer}});
    return {{"ticketType", t.type}, {"ZNo", t.zno}, {"FNo", t.fno}, {"uniqueId", b64(Bytes(t.uid, t.uid + 24))},
            {"TotalReceiptAmount", total(t)}, {"TotalReceiptPayment", paid(t)}, {"CashBackAmount", cashBack(t)},
            {"KatkiPayiAmount", 0}, {"KasaAvansAmount", t.avans}, {"KasaPaymentAmount", t.kasaPay},
            {"invoiceAmount", t.invoice}, {"totalNumberOfItems", items.size()}, {"SaleInfo", items},
            {"totalNumberOfPayments", pays.size()}, {"stPayment", pays}, {"numberOfLoyaltyInThis", loyal.size()},
            {"stLoyaltyService", loyal}};
}

static string receiptText(const Trx& t, const char* title)
{
    const Header& h = headers.back();
    string o = rule('=');
    for (int i = 0; i < 5; i++) if (!h.f[i].empty()) o += center(h.f[i]);
    if (!h.f[5].empty() || !h.f[6].empty()) o += center(h.f[5] + " V.D. " + h.f[6]);
    if (!h.f[7].empty()) o += center("MERSİS NO: " + h.f[7]);
    if (!h.f[8].empty()) o += center("TİC. SİC. NO: " + h.f[8]);
    if (!h.f[9].empty()) o += center(h.f[9]);
    o += pad("TARİH: " + fmtTime(t.when, "%d.%m.%Y"), "SAAT: " + fmtTime(t.when, "%H:%M"));
    o += pad("FİŞ NO: " + to_string(t.fno), typeName(t.type) ? typeName(t.type) : "SATIŞ FİŞİ");
    if (title) o += center(title);
    for (const string& s : t.info) o += s + "\n";
    for (const Item& i : t.items) {
        o += pad(i.name, (i.rate >= 0 ? "%" + to_string(i.rate / 100) + " " : string()) + "*" + mon(i.total));
        if (i.count != 1 || i.prec) {
            char q[48];
            snprintf(q, sizeof q, "  %.*f x ", (int)i.prec, (double)i.count / scaleOf(i.prec));
            o += q + mon(i.price) + "\n";
        }
        if (!i.barcode.empty()) o += "  " + i.barcode + "\n";
        for (const string& s : i.info) o += "  " + s + "\n";
        if (i.flag & 0x9000) o += "  TAX FREE\n";
        if (i.dec) o += pad("  İNDİRİM", "-" + mon(i.dec));
        if (i.inc) o += pad("  ARTIRIM", "+" + mon(i.inc));
    }
    if (t.tdec || t.tinc) o += pad("ARA TOPLAM", "*" + mon(itemsNet(t)));
    if (t.tdec) o += pad("İNDİRİM", "-" + mon(t.tdec));
    if (t.tinc) o += pad("ARTIRIM", "+" + mon(t.tinc));
    if (t.special) o += pad(typeName(t.type) ? typeName(t.type) : "TUTAR", "*" + mon(t.special));
    if (t.invoice) o += pad("FATURA TUTARI", "*" + mon(t.invoice));
    if (!t.items.empty()) o += pad("TOPKDV", "*" + mon(taxOf(t)));
    o += pad("TOPLAM", "*" + mon(due(t)));
    for (const Pay& p : t.pays) {
        const PayType* pt = payType(p.type);
        o += pad(pt ? pt->name : "DİĞER ÖDEME", "*" + mon(p.tl));
        if (p.cur != 949) o += "  " + string(currency(p.cur)->name) + " " + mon(p.amount) + "\n";
        if (!p.bank.empty())
            o += "  " + p.bank + " " + p.pan + "\n  ONAY KODU: " + p.auth + (p.inst > 1 ? "  TAKSİT: " + to_string(p.inst) : "") + "\n";
    }
    if (cashBack(t)) o += pad("PARA ÜSTÜ", "*" + mon(cashBack(t)));
    for (const Loyal& l : t.loyal) o += "SADAKAT: " + l.name + " (" + l.customer + ")\n";
    for (const string& s : t.msgs) o += center(s);
    if (!t.tsm.empty()) o += "TSM İMZALI: " + t.tsm + "\n";
    o += pad("Z NO: " + to_string(t.zno), "EKÜ NO: 0001") + "ID: " + hex(t.uid, 24) + "\n";
    return o + center(t.fno ? "MF" : "MALİ DEĞERİ YOKTUR") + rule('=');
}

// ---------------------------------------------------------------- ticket commands (direct and batch)

typedef uint32_t (*Op)(Trx&, const json&);

static void implicitHeader(Trx& t) { if (!t.header) { t.type = t.type ? t.type : 1; t.header = true; } }

static uint32_t setType(Trx& t, int type)   // the special tickets: advance, payment, current account, invoice, parking
{
    if (t.step || (t.type != type && (!t.items.empty() || !t.pays.empty()))) return E_ORDER;
    t.type = type;
    t.header = true;
    return OK;
}

static uint32_t opHeader(Trx& t, const json& a)
{
    int type = (int)N(a, "ticketType");
    if (!typeName(type)) return E_PARAM;
    if (t.header) return E_HEADER;
    if (t.step) return E_ORDER;
    t.type = type;
    t.header = true;
    return OK;
}

static uint32_t opOptionFlags(Trx& t, const json& a)
{
    t.flags = (t.flags | (uint64_t)N(a, "flagsToSet")) & ~(uint64_t)N(a, "flagsToClear");
    return OK;
}

static uint32_t opItemSale(Trx& t, const json& a)
{
    const json& s = O(a, "stItem");
    if (t.step || !t.pays.empty()) return E_ORDER;
    implicitHeader(t);
    if (t.type != 1 && t.type != 2 && t.type != 3 && t.type != 5) return E_ORDER;
    Item i{(int)N(s, "type"), (int)N(s, "subType"), (int)N(s, "deptIndex"), 0, N(s, "amount"), N(s, "count"),
           N(s, "countPrecition"), 0, 0, 0, (uint32_t)N(s, "flag"), S(s, "name"), S(s, "barcode"), {}};
    if (i.type == 1) {
        if (i.dept < 0 || i.dept >= (int)depts.size()) return E_PARAM;
        if (!i.price) i.price = depts[i.dept].price;
        if (i.name.empty()) i.name = depts[i.dept].name;
        i.rate = taxRates[depts[i.dept].tax];
    } else if (i.type == 2) {
        const Plu* p = nullptr;
        for (const Plu& q : plus) if (q.barcode == i.barcode) p = &q;
        int pi = (int)N(s, "pluPriceIndex");
        if (!p) return E_NOTFOUND;
        if (pi < 0 || pi > 2) return E_PARAM;
        if (!i.price) i.price = p->amount[pi];
        if (i.name.empty()) i.name = p->name;
        i.dept = p->dept;
        i.rate = taxRates[depts[p->dept].tax];
    } else if (i.type == 9) {
        static const char* kinds[] = {"İLAÇ", "MUAYENE", "MUAYENE REÇETE", "FATURA TAHSİLAT"};
        if (i.sub < 1 || i.sub > 4) return E_PARAM;
        if (i.name.empty()) i.name = string("MATRAHSIZ ") + kinds[i.sub - 1];
        i.rate = -1;
        i.dept = 0;
        const char* keys[4][2] = {{"tckno", "TCKN: "}, {"firm", "KURUM: "}, {"invoiceNo", "FATURA NO: "}, {"subscriberId", "ABONE NO: "}};
        for (auto& k : keys) if (!S(s, k[0]).empty()) i.info.push_back(k[1] + S(s, k[0]));
    } else {
        return E_PARAM;
    }
    if (i.prec < 0 || i.prec > 6) return E_PARAM;
    if (i.count <= 0) { i.count = 1; i.prec = 0; }   // count 0 means one unit
    int64_t scale = scaleOf(i.prec);
    i.total = (i.price * i.count + scale / 2) / scale;
    if (i.price <= 0 || i.total <= 0) return E_PARAM;
    if (t.type != 2 && total(t) + i.total > atoll(env("GMP_STUB_RECEIPT_LIMIT", "500000").c_str())) return E_LIMIT;
    t.items.push_back(i);
    return OK;
}

static uint32_t opAdjust(Trx& t, const json& a)   // 1 discount, 2 increase by amount; 3, 4 by percent
{
    int type = (int)N(a, "adjustType");
    int64_t index = N(a, "index"), v = N(a, "value");
    if (t.step || !t.pays.empty() || t.items.empty()) return E_ORDER;
    if (type < 1 || type > 4 || v <= 0 || (type > 2 && v > 100)) return E_PARAM;
    if (index != 0xFFFF && (index < 0 || index >= (int64_t)t.items.size())) return E_PARAM;
    Item* i = index == 0xFFFF ? nullptr : &t.items[index];
    int64_t base = i ? i->total - i->dec + i->inc : itemsNet(t) - t.tdec + t.tinc;
    int64_t d = type <= 2 ? v : (base * v + 50) / 100;
    bool dec = type == 1 || type == 3;
    if (d <= 0 || (dec && d > base)) return E_PARAM;
    (dec ? (i ? i->dec : t.tdec) : (i ? i->inc : t.tinc)) += d;
    (dec ? t.ndec : t.ninc)++;
    return OK;
}

static uint32_t opPayment(Trx& t, const json& a)
{
    const json& r = O(a, "stPaymentRequest");
    int type = (int)N(r, "typeOfPayment");
    const Currency* c = currency((int)N(r, "payAmountCurrencyCode"));
    if (!type || !c) return E_PARAM;
    if (t.step >= 3 || t.type == 6) return E_ORDER;
    int64_t rest = due(t) - paid(t), amount = N(r, "payAmount");   // amount 0: the rest
    if (rest <= 0) return E_ORDER;
    int64_t tl = amount ? (amount * c->rate + 50) / 100 : rest;
    if (!amount) amount = (rest * 100 + c->rate - 1) / c->rate;
    Pay p{type, (int)N(r, "subtypeOfPayment"), c->code, (int)N(r, "numberOfinstallments"), amount, tl, "", "", "", "", "", "", "", "", ""};
    if (type == 4 || type == 16) {
        const App* bank = app((int)N(r, "bankBkmId"), true);
        if (!bank || tl > rest) {
            p.bank = bank ? bank->name : "BKM " + to_string(N(r, "bankBkmId"));
            p.amount = p.tl = 0;
            p.err = bank ? "51" : "91";
            p.errMsg = bank ? "TUTAR KALANDAN FAZLA" : "BANKA BULUNAMADI";
            p.appErr = "E" + p.err;
            p.appErrMsg = "ÖDEME YAPILMADI";
            t.fail = p;
            t.failed = true;
            return E_BANK;
        }
        uint32_t n = ++cardCounter;
        char b[40];
        snprintf(b, sizeof b, "%06u", (unsigned)((tl * 7919 + n * 104729 + bank->bkm * 31) % 1000000));
        p.auth = b;
        snprintf(b, sizeof b, "%04d %02d** **** %04u", 4000 + bank->bkm, 10 + bank->app, (unsigned)(1000 + n % 9000));
        p.pan = b;
        p.exp = fmtTime(time(nullptr) + 3 * 365 * 86400L, "%m%y");
        p.holder = "KART SAHIBI " + to_string(n);
        p.bank = bank->name;
        p.err = "00";
        p.errMsg = "ONAYLANDI";
        bankBatch[bank->bkm].first++;
        bankBatch[bank->bkm].second += tl;
    } else if (type != 1 && tl > rest) {   // only cash gives change
        return E_PARAM;
    }
    t.pays.push_back(p);
    implicitHeader(t);
    return OK;
}

static uint32_t opJumpToECR(Trx& t, const json& a)   // the ECR takes the rest in cash, in one payment
{
    t.jump = (uint64_t)N(a, "options");
    int64_t rest = due(t) - paid(t);
    if (t.step >= 3 || t.type == 6 || rest <= 0) return OK;
    t.pays.push_back(Pay{1, 0, 949, 0, rest, rest, "", "", "", "", "", "", "", "", ""});
    implicitHeader(t);
    t.msgs.push_back("ÖDEME ÖKC ÜZERİNDE ALINDI");
    return OK;
}

static uint32_t special(Trx& t, const json& a, int type)
{
    int64_t amount = N(a, "amount");
    if (amount <= 0) return E_PARAM;
    uint32_t rc = setType(t, type);
    if (rc) return rc;
    t.special = amount;
    t.avans = type == 21 || type == 22 ? amount : 0;
    t.kasaPay = type == 23 ? amount : 0;
    t.info.clear();
    if (!S(a, "name").empty()) t.info.push_back("MÜŞTERİ: " + S(a, "name"));
    if (!S(a, "tckNo").empty()) t.info.push_back("TCKN: " + S(a, "tckNo"));
    if (!S(a, "vkNo").empty()) t.info.push_back("VKN: " + S(a, "vkNo"));
    if (!S(a, "documentNo").empty()) t.info.push_back("BELGE NO: " + S(a, "documentNo") + " " + S(a, "documentDate"));
    return OK;
}

static uint32_t opKasaAvans(Trx& t, const json& a)   // the batch form is a customer advance when it names one
{
    return special(t, a, S(a, "name").empty() && S(a, "tckNo").empty() && S(a, "vkNo").empty() ? 22 : 21);
}
static uint32_t opCustomerAvans(Trx& t, const json& a) { return special(t, a, 21); }
static uint32_t opKasaPayment(Trx& t, const json& a) { return special(t, a, 23); }
static uint32_t opCariHesap(Trx& t, const json& a) { return special(t, a, 24); }

static uint32_t opSetTaxFree(Trx& t, const json& a)
{
    if (t.step || (t.header && t.type != 5)) return E_ORDER;
    if (S(a, "name").empty() || S(a, "idNo").empty()) return E_PARAM;
    t.type = 5;   // the header itself comes with FP3_TicketHeader(TTaxFree) or with the first item
    t.info = {"YOLCU: " + S(a, "name") + " " + S(a, "surname"), "PASAPORT NO: " + S(a, "idNo"),
              "ŞEHİR/ÜLKE: " + S(a, "city") + " / " + S(a, "country")};
    return OK;
}

static uint32_t opParking(Trx& t, const json& a)
{
    if (S(a, "carInfo").empty()) return E_PARAM;
    uint32_t rc = setType(t, 6);
    if (!rc) t.info = {"PLAKA: " + S(a, "carInfo"), "GİRİŞ: " + now("%d.%m.%Y %H:%M")};
    return rc;
}

static uint32_t opSetInvoice(Trx& t, const json& a)
{
    const json& v = O(a, "stInvoice");
    static const char* sources[] = {"KAĞIT FATURA", "E-FATURA", "E-ARŞİV"};
    int source = (int)N(v, "source");
    if (!currency((int)N(v, "currency")) || source < 0 || source > 2) return E_PARAM;
    uint32_t rc = setType(t, 2);
    if (rc) return rc;
    Bytes d = B(v, "date");   // [yy, MM, dd], two digits in each byte's hex
    char date[16] = "";
    if (d.size() == 3) snprintf(date, sizeof date, "%02X.%02X.20%02X", d[2], d[1], d[0]);
    t.invoice = N(v, "amount");
    t.info = {string(sources[source]) + ((N(v, "flag") & 1) ? " (İRSALİYE)" : ""), "FATURA NO: " + BT(v, "no"), "TARİH: " + string(date)};
    if (!BT(v, "tck_no").empty()) t.info.push_back("TCKN: " + BT(v, "tck_no"));
    if (!BT(v, "vk_no").empty()) t.info.push_back("VKN: " + BT(v, "vk_no"));
    return OK;
}

static uint32_t opTotals(Trx& t, const json&) { if (t.step >= 2) return E_ORDER; t.step = 1; return OK; }
static uint32_t opBeforeMF(Trx& t, const json&) { if (t.step >= 2) return E_ORDER; t.step = 2; return OK; }

static uint32_t opMF(Trx& t, const json&)   // gives the receipt number and prints the receipt
{
    if (t.step != 2 || (t.type == 6 ? t.info.empty() : !content(t))) return E_ORDER;
    if (t.type != 6 && paid(t) < due(t)) return E_UNPAID;
    t.step = 3;
    t.zno = zNo;
    t.fno = ++fCounter;
    t.when = time(nullptr);
    string text = receiptText(t, nullptr);
    paper(text);
    eku.push_back({t.zno, t.fno, t.type, due(t), t.when, text});
    return OK;
}

static uint32_t opClose(Trx& t, const json&)
{
    if (t.step < 3 && content(t)) return E_ORDER;
    t.state = 1;
    return OK;
}

static uint32_t opVoidAll(Trx& t, const json&)
{
    if (t.step >= 3) return E_ORDER;
    t.state = 2;
    t.zno = zNo;
    t.when = time(nullptr);
    for (const Pay& p : t.pays)   // card payments are reversed at the bank
        for (const App& b : apps)
            if (!p.bank.empty() && p.bank == b.name) { bankBatch[b.bkm].first--; bankBatch[b.bkm].second -= p.tl; }
    if (content(t)) {
        t.msgs.push_back("*** İPTAL ***");
        paper(receiptText(t, "*** FİŞ İPTAL ***"));
    }
    return OK;
}

static uint32_t opUserMessage(Trx& t, const json& a)   // printed with the receipt, or at once after it
{
    const json& m = O(a, "stUserMessage");
    string lines;
    if (!m.is_array()) return E_PARAM;
    for (size_t k = 0; k < m.size() && (int64_t)k < N(a, "numberOfMessage"); k++)
        if (t.step >= 3) lines += center(S(m[k], "message"));
        else t.msgs.push_back(S(m[k], "message"));
    if (!lines.empty()) paper(lines);
    return OK;
}

static uint32_t opLoyaltyQuery(Trx& t, const json& a)
{
    const json& r = O(a, "stRequest");
    int appId = (int)N(r, "u16AppId"), id = (int)N(r, "ServiceId");
    if (S(r, "CustomerId").empty()) return E_PARAM;
    for (const Service& s : services) {
        if (s.app != appId || s.id != id) continue;
        for (Loyal& l : t.loyal)
            if (l.app == appId && l.id == id) { l.customer = S(r, "CustomerId"); return OK; }
        t.loyal.push_back({appId, id, s.name, S(r, "CustomerId")});
        return OK;
    }
    return E_NOTFOUND;
}

static uint32_t opLoyaltyDiscount(Trx& t, const json& a)
{
    int64_t amount = N(a, "amount"), rate = N(a, "rate");
    if (amount <= 0 && rate <= 0) return E_PARAM;
    uint32_t rc = opAdjust(t, {{"adjustType", amount > 0 ? 1 : 3}, {"index", N(a, "index", 0xFFFF)}, {"value", amount > 0 ? amount : rate}});
    if (rc) return rc;
    t.nloyalty++;
    if (!S(a, "text").empty()) t.msgs.push_back(S(a, "text") + " " + S(a, "customerId"));
    return OK;
}

static const std::map<string, Op> ops = {   // the commands a batch can carry
    {"TicketHeader", opHeader}, {"OptionFlags", opOptionFlags}, {"ItemSale", opItemSale}, {"Adjust", opAdjust},
    {"Payment", opPayment}, {"JumpToECR", opJumpToECR}, {"KasaAvans", opKasaAvans}, {"CariHesap", opCariHesap},
    {"SetTaxFree", opSetTaxFree}, {"SetInvoice", opSetInvoice}, {"PrintBeforeMF", opBeforeMF}, {"PrintMF", opMF}, {"Close", opClose}, {"VoidAll", opVoidAll}};

// ---------------------------------------------------------------- export plumbing

static json parseIn(const char* in)
{
    json j = json::parse(in ? in : "{}", nullptr, false);
    return j.is_object() ? j : json::object();
}

static uint32_t answer(char* out, int32_t len, const json& j, uint32_t rc)
{
    string s = j.dump(-1, ' ', false, json::error_handler_t::replace);
    if (!out || len <= 0) return rc;
    if ((int64_t)s.size() + 1 > len) { out[0] = 0; return rc ? rc : E_PARAM; }
    memcpy(out, s.c_str(), s.size() + 1);
    return rc;
}

#define JSON_EXPORT(name)                                                           \
    static uint32_t name##_(const json& in, json& out);                             \
    EXPORT uint32_t Json_##name(const char* i, char* o, int32_t l)                  \
    {                                                                               \
        LOCK;                                                                       \
        json in = parseIn(i), out = json::object();                                 \
        uint32_t rc;                                                                \
        try { rc = N(in, "hInt") != 1 ? E_HANDLE : name##_(in, out); }              \
        catch (...) { rc = E_PARAM; }                                               \
        return answer(o, l, out, rc);                                               \
    }                                                                               \
    static uint32_t name##_([[maybe_unused]] const json& in, [[maybe_unused]] json& out)

static uint32_t runOp(const json& in, json& out, Op op)   // a ticket command on hTrx, answering the ticket
{
    Trx* t = find((uint64_t)N(in, "hTrx"));
    if (!t) return E_HANDLE;
    t->failed = false;
    uint32_t rc = op(*t, in);
    out["stTicket"] = ticketJson(*t);
    t->failed = false;
    return rc;
}

static uint32_t direct(uint32_t hInt, uint64_t hTrx, Op op, const json& args = json::object())
{
    LOCK;
    Trx* t = find(hTrx);
    return hInt != 1 || !t ? E_HANDLE : op(*t, args);
}

static bool password(const string& given) { return !given.empty() && given == env("GMP_STUB_PASSWORD", "0000"); }
static bool supervisor(const json& in) { return password(BT(O(in, "stParameters"), "supervisor")); }

// ---------------------------------------------------------------- interface, echo, pairing, transactions

EXPORT uint32_t FiscalPrinter_GetHandle() { return 1; }
EXPORT uint32_t FP3_GetInterfaceHandleList(uint32_t* list, uint32_t maxCount) { if (list && maxCount) list[0] = 1; return 1; }
EXPORT uint32_t FP3_IsGmpPairingDone(uint32_t hInt) { LOCK; return hInt == 1 && paired ? 1 : 0; }

EXPORT uint32_t FP3_GetInterfaceID(uint32_t hInt, uint8_t* id, uint32_t len)
{
    if (hInt != 1) return E_HANDLE;
    if (!id || !len) return E_PARAM;
    memset(id, 0, len);
    memcpy(id, "IF1-USB", std::min<uint32_t>(7, len - 1));
    return OK;
}

JSON_EXPORT(FP3_Echo)
{
    time_t t0 = time(nullptr);
    struct tm t = *localtime(&t0);
    out["stEcho"] = {{"ecrSerialNumber", SERIAL}, {"activeCashier", cashiers[0].second},
                     {"date", {{"day", t.tm_mday}, {"month", t.tm_mon + 1}, {"year", t.tm_year + 1900}}},
                     {"time", {{"hour", t.tm_hour}, {"minute", t.tm_min}, {"second", t.tm_sec}}}};
    return OK;
}

JSON_EXPORT(FP3_StartPairingInit)
{
    const json& p = O(in, "stPair");
    if (S(p, "szExternalDeviceSerialNumber").empty()) return E_PARAM;
    paired = true;
    out["stPairResp"] = {{"szEcrBrand", "STANDIN"}, {"szEcrModel", "ECR-SIM"}, {"szEcrSerialNumber", SERIAL},
                         {"szProcOrderNumber", S(p, "szProcOrderNumber")}};
    note("EŞLEŞME: " + S(p, "szExternalDeviceBrand") + " " + S(p, "szExternalDeviceModel") + " " + S(p, "szExternalDeviceSerialNumber"));
    return OK;
}

static uint32_t start(uint64_t* h, bool bg, uint8_t* uid, const uint8_t* sign, int32_t signLen)
{
    if (!paired) return E_NOTPAIRED;
    bool fresh = !uid || std::all_of(uid, uid + 24, [](uint8_t b) { return b == 0xFF; });
    for (auto& kv : trxs)   // a unique ID of an open transaction resumes it
        if (!fresh && kv.second.state == 0 && !memcmp(kv.second.uid, uid, 24)) { *h = kv.first; return OK; }
    for (auto& kv : trxs)   // one foreground transaction at a time: report the unfinished one
        if (!bg && kv.second.state == 0 && !kv.second.bg) {
            *h = kv.first;
            if (uid) memcpy(uid, kv.second.uid, 24);
            return E_UNFINISHED;
        }
    Trx t;
    t.h = nextHandle++;
    t.bg = bg;
    t.zno = zNo;
    t.when = time(nullptr);
    if (fresh) newUid(t.uid); else memcpy(t.uid, uid, 24);
    if (uid) memcpy(uid, t.uid, 24);
    if (sign && signLen > 0 && std::any_of(sign, sign + signLen, [](uint8_t b) { return b != 0; }))
        t.tsm = hex(sign, std::min<int32_t>(signLen, 8));
    trxs[t.h] = t;
    *h = t.h;
    return OK;
}

EXPORT uint32_t FP3_Start(uint32_t hInt, uint64_t* hTrx, uint8_t isBackground, uint8_t* uniqueId, int32_t uniqueIdLen,
                          const uint8_t* tsmSign, int32_t tsmSignLen, const uint8_t*, int32_t, int32_t)
{
    LOCK;
    if (hInt != 1) return E_HANDLE;
    if (!hTrx || (uniqueId && uniqueIdLen < 24)) return E_PARAM;
    return start(hTrx, isBackground != 0, uniqueId, tsmSign, tsmSignLen);
}

EXPORT uint32_t FP3_Close(uint32_t hInt, uint64_t hTrx, int32_t)
{
    LOCK;
    Trx* t = find(hTrx, false);
    if (hInt != 1 || !t) return E_HANDLE;
    return t->state ? OK : opClose(*t, json::object());   // closing a voided or closed one again is fine
}

EXPORT uint32_t FP3_OptionFlags(uint32_t hInt, uint64_t hTrx, uint64_t* flags, uint64_t set, uint64_t clear, int32_t)
{
    LOCK;
    uint32_t rc = direct(hInt, hTrx, opOptionFlags, {{"flagsToSet", set}, {"flagsToClear", clear}});
    if (!rc && flags) *flags = find(hTrx)->flags;
    return rc;
}

EXPORT uint32_t FP3_TicketHeader(uint32_t hInt, uint64_t hTrx, int32_t type, int32_t) { return direct(hInt, hTrx, opHeader, {{"ticketType", type}}); }
EXPORT uint32_t FP3_PrintTotalsAndPayments(uint32_t hInt, uint64_t hTrx, int32_t) { return direct(hInt, hTrx, opTotals); }
EXPORT uint32_t FP3_PrintBeforeMF(uint32_t hInt, uint64_t hTrx, int32_t) { return direct(hInt, hTrx, opBeforeMF); }
EXPORT uint32_t FP3_PrintMF(uint32_t hInt, uint64_t hTrx, int32_t) { return direct(hInt, hTrx, opMF); }

JSON_EXPORT(FP3_GetTicket)
{
    Trx* t = find((uint64_t)N(in, "hTrx"), false);
    if (!t) return E_HANDLE;
    out["stTicket"] = ticketJson(*t);
    return OK;
}

JSON_EXPORT(FP3_ItemSale) { return runOp(in, out, opItemSale); }
JSON_EXPORT(FP3_Adjust) { return runOp(in, out, opAdjust); }
JSON_EXPORT(FP3_VoidAll) { return runOp(in, out, opVoidAll); }
JSON_EXPORT(FP3_Payment) { return runOp(in, out, opPayment); }
JSON_EXPORT(FP3_PrintUserMessage) { return runOp(in, out, opUserMessage); }
JSON_EXPORT(FP3_KasaAvans) { return runOp(in, out, opKasaAvans); }
JSON_EXPORT(FP3_KasaPayment) { return runOp(in, out, opKasaPayment); }
JSON_EXPORT(FP3_CustomerAvans) { return runOp(in, out, opCustomerAvans); }
JSON_EXPORT(FP3_CariHesap) { return runOp(in, out, opCariHesap); }
JSON_EXPORT(FP3_SetTaxFree) { return runOp(in, out, opSetTaxFree); }
JSON_EXPORT(FP3_SetParkingTicket) { return runOp(in, out, opParking); }
JSON_EXPORT(FP3_SetInvoice) { return runOp(in, out, opSetInvoice); }
JSON_EXPORT(FP3_JumpToECR) { return runOp(in, out, opJumpToECR); }
JSON_EXPORT(FP3_LoyaltyCustomerQuery) { return runOp(in, out, opLoyaltyQuery); }

JSON_EXPORT(FP3_LoyaltyDiscount)
{
    uint32_t rc = runOp(in, out, opLoyaltyDiscount);
    Trx* t = find((uint64_t)N(in, "hTrx"), false);
    out["numberOfDiscount"] = t ? t->nloyalty : 0;
    return rc;
}

static bool listed(const Trx& t, int status)   // 1 open, 2 background, 3 foreground, 4 not paid, 5 paid, to close
{
    if (t.state) return false;
    bool unpaid = due(t) > 0 && paid(t) < due(t);
    return status <= 1 || (status == 2 && t.bg) || (status == 3 && !t.bg) || (status == 4 && unpaid)
        || (status == 5 && ((due(t) > 0 && !unpaid) || t.step == 3));
}

JSON_EXPORT(FP3_FunctionGetHandleList)
{
    int status = (int)N(in, "status");
    int64_t index = N(in, "index"), total = 0;
    if (status < 0 || status > 5) return E_PARAM;
    json list = json::array();
    for (auto& kv : trxs)
        if (listed(kv.second, status) && total++ >= index && (int64_t)list.size() < N(in, "maxCount"))
            list.push_back({{"Handle", kv.first}});
    out["stHandleList"] = list;
    out["numberOfTotal"] = total;
    out["numberOfReceived"] = list.size();
    return OK;
}

// ---------------------------------------------------------------- batch

static int32_t encode(uint8_t* buf, int32_t len, const char* cmd, const json& a)
{
    string s = json{{"cmd", cmd}, {"a", a}}.dump(-1, ' ', false, json::error_handler_t::replace);
    int32_t n = (int32_t)s.size() + 4;
    if (!buf || len < n) return 0;
    for (int k = 0; k < 4; k++) buf[k] = (uint8_t)(s.size() >> (8 * k));
    memcpy(buf + 4, s.data(), s.size());
    return n;
}

EXPORT int32_t prepare_Start(uint8_t* buf, int32_t len, const uint8_t* uid, int32_t uidLen, const uint8_t* sign, int32_t signLen)
{
    Bytes u(24, 0xFF);
    if (uid && uidLen >= 24) u.assign(uid, uid + 24);
    return encode(buf, len, "Start", {{"uniqueId", b64(u)}, {"tsmSign", sign && signLen > 0 ? b64(Bytes(sign, sign + signLen)) : ""}});
}
EXPORT int32_t prepare_TicketHeader(uint8_t* buf, int32_t len, int32_t type) { return encode(buf, len, "TicketHeader", {{"ticketType", type}}); }
EXPORT int32_t prepare_OptionFlags(uint8_t* buf, int32_t len, uint64_t set, uint64_t clear)
{
    return encode(buf, len, "OptionFlags", {{"flagsToSet", set}, {"flagsToClear", clear}});
}
EXPORT int32_t prepare_JumpToECR(uint8_t* buf, int32_t len, uint64_t options) { return encode(buf, len, "JumpToECR", {{"options", options}}); }
EXPORT int32_t prepare_KasaAvans(uint8_t* buf, int32_t len, int32_t amount, const char* name, const char* tckNo, const char* vkNo)
{
    return encode(buf, len, "KasaAvans", {{"amount", amount}, {"name", str(name)}, {"tckNo", str(tckNo)}, {"vkNo", str(vkNo)}});
}
EXPORT int32_t prepare_CariHesap(uint8_t* buf, int32_t len, int32_t amount, const char* name, const char* tckNo, const char* vkNo,
                                  const char* documentNo, const char* documentDate)
{
    return encode(buf, len, "CariHesap", {{"amount", amount}, {"name", str(name)}, {"tckNo", str(tckNo)}, {"vkNo", str(vkNo)},
                                         {"documentNo", str(documentNo)}, {"documentDate", str(documentDate)}});
}
EXPORT int32_t prepare_SetTaxFree(uint8_t* buf, int32_t len, int32_t flag, const char* name, const char* surname,
                                  const char* idNo, const char* city, const char* country)
{
    return encode(buf, len, "SetTaxFree", {{"flag", flag}, {"name", str(name)}, {"surname", str(surname)},
                                          {"idNo", str(idNo)}, {"city", str(city)}, {"country", str(country)}});
}
EXPORT int32_t prepare_Adjust(uint8_t* buf, int32_t len, uint8_t type, uint16_t index, uint32_t value)
{
    return encode(buf, len, "Adjust", {{"adjustType", type}, {"index", index}, {"value", value}});
}
EXPORT int32_t prepare_VoidAll(uint8_t* buf, int32_t len) { return encode(buf, len, "VoidAll", json::object()); }
EXPORT int32_t prepare_PrintBeforeMF(uint8_t* buf, int32_t len) { return encode(buf, len, "PrintBeforeMF", json::object()); }
EXPORT int32_t prepare_PrintMF(uint8_t* buf, int32_t len) { return encode(buf, len, "PrintMF", json::object()); }
EXPORT int32_t prepare_Close(uint8_t* buf, int32_t len) { return encode(buf, len, "Close", json::object()); }
EXPORT int32_t Json_prepare_ItemSale(const char* in, uint8_t* buf, int32_t len) { return encode(buf, len, "ItemSale", parseIn(in)); }
EXPORT int32_t Json_prepare_Payment(const char* in, uint8_t* buf, int32_t len) { return encode(buf, len, "Payment", parseIn(in)); }
EXPORT int32_t Json_prepare_SetInvoice(const char* in, uint8_t* buf, int32_t len) { return encode(buf, len, "SetInvoice", parseIn(in)); }

JSON_EXPORT(FP3_MultipleCommand)   // runs the commands in order on hTrx, up to the first error
{
    uint64_t h = (uint64_t)N(in, "hTrx");
    Bytes buf = B(in, "commands");
    json codes = json::array();
    uint32_t rc = OK;
    Trx* t0 = find(h);
    size_t first = t0 ? t0->items.size() : 0;   // a batch's item numbers count from its own first item
    for (size_t p = 0; p < buf.size() && !rc;) {
        uint32_t n = p + 4 <= buf.size() ? buf[p] | buf[p + 1] << 8 | buf[p + 2] << 16 | (uint32_t)buf[p + 3] << 24 : 0;
        json c = n && p + 4 + n <= buf.size() ? json::parse(buf.begin() + p + 4, buf.begin() + p + 4 + n, nullptr, false) : json();
        p += 4 + n;
        string cmd = S(c, "cmd");
        const json& a = O(c, "a");
        Trx* t = find(h);
        if (cmd == "Start") {
            Bytes u = B(a, "uniqueId"), sign = B(a, "tsmSign");
            u.resize(24, 0xFF);
            rc = start(&h, false, u.data(), sign.data(), (int32_t)sign.size());
        } else {
            json args = a;
            if (cmd == "Adjust" && N(a, "index") != 0xFFFF) args["index"] = N(a, "index") + (int64_t)first;
            rc = !ops.count(cmd) ? E_PARAM : t ? ops.at(cmd)(*t, args) : E_HANDLE;
        }
        codes.push_back(rc);
    }
    Trx* t = find(h, false);
    out["hTrx"] = t && t->state == 0 ? h : 0;
    out["returnCodes"] = codes;
    if (t) out["stTicket"] = ticketJson(*t);
    if (t) t->failed = false;
    return rc;
}

// ---------------------------------------------------------------- tables

JSON_EXPORT(FP3_GetTaxRates)
{
    json r = json::array();
    for (int k = 0; k < 8 && k < N(in, "maxCount", 8); k++) r.push_back({{"taxRate", taxRates[k]}});
    out = {{"numberOfTotal", 8}, {"numberOfReceived", r.size()}, {"stTaxRates", r}};
    return OK;
}

JSON_EXPORT(FP3_GetDepartments)
{
    json r = json::array();
    for (size_t k = 0; k < depts.size() && (int64_t)k < N(in, "maxCount", 12); k++)
        r.push_back({{"szDeptName", depts[k].name}, {"u8TaxIndex", depts[k].tax}, {"iUnitType", depts[k].unit},
                     {"u64Price", depts[k].price}, {"iCurrencyType", 949}, {"u64Limit", depts[k].limit}});
    out = {{"numberOfTotal", depts.size()}, {"numberOfReceived", r.size()}, {"stDepartments", r}};
    return OK;
}

JSON_EXPORT(FP3_SetDepartments)
{
    if (!password(S(in, "password"))) return E_PASSWORD;
    const json& d = O(in, "stDepartments");
    int64_t n = N(in, "numberOfDepartments");
    if (!d.is_array() || n < 1 || n > 12 || (int64_t)d.size() < n) return E_PARAM;
    vector<Dept> next = depts;
    string text = center("DEPARTMAN TANIMLARI");
    for (int64_t k = 0; k < n; k++) {
        Dept x{S(d[k], "szDeptName"), (int)N(d[k], "u8TaxIndex"), (int)N(d[k], "iUnitType"), N(d[k], "u64Price"), N(d[k], "u64Limit")};
        int cur = (int)N(d[k], "iCurrencyType", 949);
        if (x.name.empty() || x.tax < 0 || x.tax > 7 || x.unit < 0 || x.unit > 4 || x.price < 0 || (cur && cur != 949)) return E_PARAM;
        next[k] = x;
        text += pad(to_string(k + 1) + " " + x.name, "%" + to_string(taxRates[x.tax] / 100) + " " + mon(x.price));
    }
    depts = next;
    note("DEPARTMANLAR GÜNCELLENDİ");
    paper(text);
    return OK;
}

JSON_EXPORT(FP3_GetCurrencyTable)
{
    json r = json::array();
    for (const Currency& c : currencies) r.push_back({{"code", c.code}, {"name", c.name}});
    out = {{"stCurrency", r}, {"numberOfCurrency", r.size()}};
    return OK;
}

JSON_EXPORT(FP3_GetCashierTable)
{
    json r = json::array();
    for (auto& c : cashiers) r.push_back({{"index", c.first}, {"name", c.second}});
    out = {{"stCashier", r}, {"numberOfCashier", r.size()}};
    return OK;
}

static json headerJson(size_t index)
{
    json h = {{"index", index}};
    for (int k = 0; k < 10; k++) h[HEADER_KEYS[k]] = headers[index].f[k];
    return h;
}

JSON_EXPORT(FP3_GetTicketHeader)   // index 255: the one in use
{
    int64_t index = N(in, "index", 255) == 255 ? (int64_t)headers.size() - 1 : N(in, "index");
    if (index < 0 || index >= (int64_t)headers.size()) return E_NOTFOUND;
    out = {{"stTicketHeader", headerJson((size_t)index)}, {"numberOfHeader", HEADER_CAPACITY}};
    return OK;
}

JSON_EXPORT(FP3_FunctionChangeTicketHeader)   // stored as a new header after the last one
{
    if (!password(S(in, "password"))) return E_PASSWORD;
    const json& h = O(in, "stTicketHeader");
    if (S(h, "szMerchName1").empty() || (int)headers.size() >= HEADER_CAPACITY) return E_PARAM;
    Header x;
    for (int k = 0; k < 10; k++) x.f[k] = S(h, HEADER_KEYS[k]);
    headers.push_back(x);
    string text = center("YENİ FİŞ BAŞLIĞI " + to_string(headers.size() - 1));
    for (const string& s : x.f) if (!s.empty()) text += center(s);
    note("FİŞ BAŞLIĞI DEĞİŞTİ");
    paper(text);
    out = {{"numberOfHeader", HEADER_CAPACITY}, {"indexOfHeader", headers.size() - 1}, {"stTicketHeader", headerJson(headers.size() - 1)}};
    return OK;
}

JSON_EXPORT(FP3_GetPLU)
{
    string code = S(in, "barcode");
    for (const Plu& p : plus) {
        if (p.barcode != code) continue;
        json groups = json::array();
        for (int g : p.groups)
            for (auto& pg : pluGroups)
                if (pg.first == g && (int64_t)groups.size() < N(in, "maxGroup", 4))
                    groups.push_back({{"groupId", pg.first}, {"groupFlag", 0}, {"name", pg.second}});
        out["stPluRecord"] = {{"barcode", p.barcode}, {"name", p.name}, {"deptIndex", p.dept}, {"unitType", p.unit},
                              {"lastModified", (uint32_t)(0x20240101 + (&p - plus.data()))}, {"flag", p.flag},
                              {"amount", {p.amount[0], p.amount[1], p.amount[2]}}, {"currency", {p.currency[0], p.currency[1], p.currency[2]}}};
        out["stPluGroup"] = groups;
        return OK;
    }
    return E_NOTFOUND;
}

// ---------------------------------------------------------------- journal

static vector<const Trx*> journal()   // the day's tickets whose fiscal part was printed
{
    vector<const Trx*> j;
    for (auto& kv : trxs) if (kv.second.fno && kv.second.zno == zNo) j.push_back(&kv.second);
    std::sort(j.begin(), j.end(), [](const Trx* a, const Trx* b) { return a->fno < b->fno; });
    return j;
}

JSON_EXPORT(FP3_GetJournal)
{
    json r = json::array();
    for (const Trx* t : journal())
        r.push_back({{"ZNo", t->zno}, {"FNo", t->fno}, {"ticketType", t->type}, {"amount", due(*t)},
                     {"uniqueId", b64(Bytes(t->uid, t->uid + 24))}, {"dateTime", fmtTime(t->when, "%d.%m.%Y %H:%M")}});
    out = {{"stRecords", r}, {"numberOfRecords", r.size()}};
    return OK;
}

JSON_EXPORT(FP3_FunctionGetUniqueIdList)
{
    vector<const Trx*> j = journal();
    json r = json::array();
    for (int64_t k = std::max<int64_t>(N(in, "index"), 0); k < (int64_t)j.size() && (int64_t)r.size() < N(in, "maxCount"); k++)
        r.push_back({{"uniqueId", b64(Bytes(j[k]->uid, j[k]->uid + 24))}});
    out = {{"numberOfTotal", j.size()}, {"numberOfReceived", r.size()}, {"stUniqueId", r}};
    return OK;
}

// ---------------------------------------------------------------- reports

static json zCompute()   // the day's figures, from its closed and voided tickets
{
    const char* counterNames[] = {"increaments", "decreases", "corrections", "fiscalReceipts", "nonfiscalReceipts",
                                  "customerReceipts", "voidReceipts", "invoiceSaleReceipts", "yemekcekiReceipts",
                                  "carParkingEntryReceipts", "fiscalReportReceipts", "tasnifDisiReceipts",
                                  "invoiceReceipts", "matrahsizReceipts", "serviceModeEntry"};
    std::map<string, int64_t> c, v;   // counters, amounts
    for (const char* n : counterNames) c[n] = 0;
    int64_t other[7] = {0}, deptAmount[12] = {0}, deptQty[12] = {0};
    for (auto& kv : trxs) {
        const Trx& t = kv.second;
        if (t.zno != zNo) continue;
        if (t.state == 2 && content(t)) { c["voidReceipts"]++; v["SaleVoidTotAmount"] += total(t); }
        if (!t.fno) continue;
        c["increaments"] += t.ninc;
        c["decreases"] += t.ndec;
        v["IncTotAmount"] += t.tinc;
        v["DecTotAmount"] += t.tdec;
        int64_t matrahsiz = 0;
        for (const Item& i : t.items) {
            int64_t net = i.total - i.dec + i.inc, scale = scaleOf(i.prec);
            v["IncTotAmount"] += i.inc;
            v["DecTotAmount"] += i.dec;
            if (i.type == 9) matrahsiz += net;
            else if (t.type != 3 && i.dept >= 0 && i.dept < 12) { deptAmount[i.dept] += net; deptQty[i.dept] += (i.count + scale / 2) / scale; }
        }
        if (matrahsiz) { c["matrahsizReceipts"]++; v["MatrahsizTotalAmount"] += matrahsiz; }
        switch (t.type) {
        case 1: case 5: c["fiscalReceipts"]++; v["DailyTotAmount"] += total(t) - matrahsiz; v["DailyTotTax"] += taxOf(t);
            if (t.type == 5) v["TaxRefundTotalAmount"] += total(t);
            break;
        case 2: c["invoiceReceipts"]++; v["DailyTotAmount"] += due(t); v["DailyTotTax"] += t.invoice ? 0 : taxOf(t); break;
        case 3: c["corrections"]++; v["CorrectionTotAmount"] += total(t); break;
        case 6: c["carParkingEntryReceipts"]++; break;
        case 21: c["customerReceipts"]++; v["AvansTotalAmount"] += t.special; break;
        case 22: c["nonfiscalReceipts"]++; v["AvansTotalAmount"] += t.special; break;
        default: c["nonfiscalReceipts"]++; if (t.type == 23) v["OdemeTotalAmount"] += t.special; break;
        }
        bool meal = false;
        for (const Pay& p : t.pays) {
            const PayType* pt = payType(p.type);
            if (p.type == 1) v["cashTotal"] += p.tl;
            else if (p.type == 4 || p.type == 16) v["creditTotal"] += p.tl;
            else { v["otherTotal"] += p.tl; if (pt && pt->bucket >= 0) other[pt->bucket] += p.tl; }
            meal |= p.type == 3;
        }
        v["cashTotal"] -= cashBack(t);
        c["yemekcekiReceipts"] += meal;
    }
    c["fiscalReportReceipts"] = reportsToday;
    time_t t0 = time(nullptr);
    struct tm tm = *localtime(&t0);
    json z = {{"ZNo", zNo}, {"FNo", fCounter}, {"EJNo", 1}, {"countOf", c},
              {"Date", b64({(uint8_t)(tm.tm_year % 100), (uint8_t)(tm.tm_mon + 1), (uint8_t)tm.tm_mday})},
              {"Time", b64({(uint8_t)tm.tm_hour, (uint8_t)tm.tm_min})},
              {"CumulativeTotAmount", cumAmount + v["DailyTotAmount"]}, {"CumulativeTotTax", cumTax + v["DailyTotTax"]}};
    for (const char* k : {"IncTotAmount", "DecTotAmount", "SaleVoidTotAmount", "CorrectionTotAmount", "DailyTotAmount",
                          "DailyTotTax", "AvansTotalAmount", "OdemeTotalAmount", "TaxRefundTotalAmount", "MatrahsizTotalAmount"})
        z[k] = v[k];
    const char* otherNames[7] = {"mobil", "hediyeCeki", "ikram", "odemesiz", "kapora", "puan", "giderPusulasi"};
    json o = json::object(), d = json::array();
    for (int k = 0; k < 7; k++) o[otherNames[k]] = other[k];
    z["payment"] = {{"cashTotal", v["cashTotal"]}, {"creditTotal", v["creditTotal"]}, {"otherTotal", v["otherTotal"]}, {"other", o}};
    for (int k = 0; k < 12; k++)
        d.push_back({{"name", b64s(k < (int)depts.size() ? depts[k].name : "")}, {"totalAmount", deptAmount[k]}, {"totalQuantity", deptQty[k]}});
    z["department"] = d;
    return z;
}

static string zText(const json& z, const char* title)
{
    string o = rule('=') + center(headers.back().f[0]) + center(title);
    o += pad("TARİH: " + now("%d.%m.%Y"), "SAAT: " + now("%H:%M")) + pad("Z NO: " + z["ZNo"].dump(), "FİŞ SAYISI: " + z["FNo"].dump());
    for (auto& e : z["countOf"].items()) o += pad(e.key(), e.value().dump());
    o += rule('-');
    for (auto& e : z.items())
        if (e.value().is_number() && e.key() != "ZNo" && e.key() != "FNo" && e.key() != "EJNo") o += pad(e.key(), mon(e.value().get<int64_t>()));
    o += rule('-');
    for (auto& e : z["payment"].items()) if (e.value().is_number()) o += pad(e.key(), mon(e.value().get<int64_t>()));
    for (auto& e : z["payment"]["other"].items()) o += pad("  " + e.key(), mon(e.value().get<int64_t>()));
    o += rule('-');
    for (const json& d : z["department"]) {
        Bytes n = unb64(d["name"].get<string>());
        if (d["totalQuantity"].get<int64_t>())
            o += pad(string(n.begin(), n.end()) + " x" + d["totalQuantity"].dump(), mon(d["totalAmount"].get<int64_t>()));
    }
    return o + center("MF") + rule('=');
}

static uint32_t closeDay(json* report)   // the Z report: printed, kept, and a new day begins
{
    for (auto& kv : trxs)
        if (kv.second.state == 0 && kv.second.step < 3 && content(kv.second)) return E_ORDER;
    json z = zCompute();
    string text = zText(z, "Z RAPORU");
    paper(text);
    cumAmount = z["CumulativeTotAmount"].get<int64_t>();
    cumTax = z["CumulativeTotTax"].get<int64_t>();
    zHistory.push_back({zNo, time(nullptr), z["DailyTotAmount"].get<int64_t>(), z["DailyTotTax"].get<int64_t>(), text});
    for (auto it = trxs.begin(); it != trxs.end();)   // ended transactions go: the journal starts empty on the new day
        it = it->second.state ? trxs.erase(it) : std::next(it);
    zNo++;
    fCounter = reportsToday = 0;
    if (report) *report = z;
    return OK;
}

JSON_EXPORT(FP3_FunctionReadZReport)
{
    json z;
    uint32_t rc = !supervisor(in) ? E_PASSWORD : closeDay(&z);
    if (!rc) out["stZReport"] = z;
    return rc;
}

static time_t when(const json& d, const json& t, bool end)   // ST_DATE (two-digit year) and ST_TIME
{
    struct tm tm = {};
    tm.tm_year = (int)N(d, "year") % 100 + 100;
    tm.tm_mon = (int)N(d, "month") - 1;
    tm.tm_mday = (int)N(d, "day");
    tm.tm_hour = (int)N(t, "hour");
    tm.tm_min = (int)N(t, "minute");
    tm.tm_sec = (int)N(t, "second") + (end && !N(t, "hour") && !N(t, "minute") ? 86399 : 0);
    tm.tm_isdst = -1;
    return mktime(&tm);
}

JSON_EXPORT(FP3_FunctionReports)
{
    if (!supervisor(in)) return E_PASSWORD;
    const json& p = O(in, "stParameters");
    int flag = (int)N(in, "functionFlag");
    uint32_t z1 = (uint32_t)N(p, "ZNo_Start"), z2 = (uint32_t)N(p, "ZNo_Finish"), f1 = (uint32_t)N(p, "FNo_Start"), f2 = (uint32_t)N(p, "FNo_Finish");
    bool dated = N(O(p, "date_Start"), "day") != 0;
    time_t t1 = dated ? when(O(p, "date_Start"), O(p, "time_Start"), false) : 0, t2 = dated ? when(O(p, "date_Finish"), O(p, "time_Finish"), true) : 0;
    string o;
    switch (flag) {
    case 2: case 7: return closeDay(nullptr);
    case 3: o = zText(zCompute(), "X RAPORU"); break;
    case 4: {   // fiscal report over the Z reports in the range (Z numbers or dates), all when none is given
        int64_t sum = 0, tax = 0;
        o = rule('=') + center("MALİ RAPOR");
        for (const ZRec& r : zHistory)
            if (dated ? r.when >= t1 && r.when <= t2 : (!z1 || r.z >= z1) && (!z2 || r.z <= z2)) {
                o += pad("Z " + to_string(r.z) + " " + fmtTime(r.when, "%d.%m.%Y"), mon(r.daily) + " KDV " + mon(r.tax));
                sum += r.daily;
                tax += r.tax;
            }
        o += pad("TOPLAM", mon(sum)) + pad("TOPLAM KDV", mon(tax)) + rule('=');
        break;
    }
    case 5:
        o = rule('=') + center("EKÜ RAPORU") + pad("KAYIT SAYISI", to_string(eku.size())) + pad("KULLANILAN", to_string(ekuUsed()))
            + pad("BOŞ", to_string(EKU_CAPACITY - ekuUsed())) + pad("SON Z NO", to_string(zNo - 1)) + rule('=');
        break;
    case 6:
        o = rule('=') + center("MALİ KÜMÜLATİF") + pad("Z SAYISI", to_string(zHistory.size())) + pad("KÜMÜLATİF TOPLAM", mon(cumAmount))
            + pad("KÜMÜLATİF KDV", mon(cumTax)) + rule('=');
        break;
    case 19:
        if (eku.empty()) return E_NOTFOUND;
        o = center("** SON FİŞ KOPYASI **") + eku.back().text;
        break;
    case 20: case 24: {   // copy of the last Z report, or of Z number ZNo_Start
        const ZRec* r = nullptr;
        for (const ZRec& x : zHistory) if (flag == 20 || x.z == z1) r = &x;
        if (!r) return E_NOTFOUND;
        o = center("** Z RAPORU KOPYASI **") + r->text;
        break;
    }
    case 21: case 22: case 23: case 25: case 26: {   // receipts by Z range, date range, receipt range (in ZNo_Start or today)
        if (flag == 22 && !dated) return E_PARAM;
        uint32_t z = z1 ? z1 : zNo;
        for (const Eku& e : eku) {
            bool in = flag == 22 ? e.when >= t1 && e.when <= t2
                    : flag == 23 ? e.z == z && e.f >= f1 && e.f <= (f2 ? f2 : f1) : (!z1 || e.z >= z1) && (!z2 || e.z <= z2);
            if (in) o += flag == 26 ? pad("Z " + to_string(e.z) + " F " + to_string(e.f) + " " + fmtTime(e.when, "%d.%m.%Y %H:%M"), mon(e.amount)) : e.text;
        }
        if (o.empty()) return E_NOTFOUND;
        o = center("** EKÜ RAPORU (KOPYA) **") + o;
        break;
    }
    default: return E_PARAM;
    }
    reportsToday++;
    paper(o);
    return OK;
}

JSON_EXPORT(FP3_FunctionEkuReadInfo)   // each answer holds only its own part
{
    int64_t type = N(in, "infoType");
    if (type == 0xEF10) {
        auto f = [](const string& s) { return b64s(b64s(s)); };   // a base64 text, carried as bytes
        out["stEkuModuleInfo"] = {{"Device", {{"SoftVersion", f("STANDIN 1.0")}, {"HardVersion", f("SIM-1")}, {"CompileDate", f(__DATE__)},
                                              {"Description", f("ECR stand-in, in memory")}, {"HardwareReference", f("REF-0001")},
                                              {"HardwareSerial", f(SERIAL)}, {"CpuID", f("HOST-CPU")}}}};
        return OK;
    }
    if (type != 0xEF16) return E_PARAM;
    json last = {{"ZNo", 0}, {"FNo", 0}, {"Type", 0}, {"DateTime", ""}, {"Status", 0}};
    if (!eku.empty())
        last = {{"ZNo", eku.back().z}, {"FNo", eku.back().f}, {"Type", eku.back().type},
                {"DateTime", fmtTime(eku.back().when, "%d.%m.%Y %H:%M")}, {"Status", 1}};
    out["stEkuModuleInfo"] = {{"Eku", {{"LastRecord", last}, {"DataUsedArea", ekuUsed()}, {"DataFreeArea", EKU_CAPACITY - ekuUsed()},
                                       {"HeaderUsed", headers.size()}, {"HeaderTotal", HEADER_CAPACITY}}}};
    return OK;
}

// ---------------------------------------------------------------- card reader, bank, VAS

JSON_EXPORT(FP3_FunctionReadCard)
{
    uint32_t n = ++cardCounter;
    char pan[32];
    snprintf(pan, sizeof pan, "4%03u 12** **** %04u", (unsigned)(N(in, "cardReadFlags") & 0xFF), (unsigned)(1000 + n % 9000));
    out["stCardInfo"] = {{"pan", pan}, {"expireDate", fmtTime(time(nullptr) + 3 * 365 * 86400L, "%m%y")}, {"holderName", "KART SAHIBI " + to_string(n)}};
    return OK;
}

static json appJson(const App& a) { return {{"u16BKMId", a.bkm}, {"u16AppId", a.app}, {"AppType", a.type}, {"name", b64s(a.name)}}; }

JSON_EXPORT(FP3_GetPaymentApplicationInfo)
{
    json r = json::array();
    for (const App& a : apps) if ((int64_t)r.size() < N(in, "maxCount", 24)) r.push_back(appJson(a));
    out = {{"numberOfTotal", apps.size()}, {"numberOfReceived", r.size()}, {"stPaymentApplicationInfo", r}};
    return OK;
}

JSON_EXPORT(FP3_GetVasApplicationInfo)   // total: all applications on the ECR; received: those of the type
{
    json r = json::array();
    for (const App& a : apps) if (a.type == N(in, "appType")) r.push_back(appJson(a));
    out = {{"numberOfTotal", apps.size()}, {"numberOfReceived", r.size()}, {"stPaymentApplicationInfo", r}};
    return OK;
}

JSON_EXPORT(FP3_GetVasLoyaltyServiceInfo)
{
    json r = json::array();
    int total = 0;
    for (const Service& s : services)
        if (s.app == N(in, "u16AppId") && total++ < N(in, "maxCount", 32))
            r.push_back({{"u16AppId", s.app}, {"ServiceId", s.id}, {"name", b64s(s.name)}, {"CustomerId", ""}});
    if (!total) return E_NOTFOUND;
    out = {{"numberOfTotal", total}, {"numberOfReceived", r.size()}, {"stLoyaltyServiceInfo", r}};
    return OK;
}

static uint32_t refund(const json& in, json& out, bool vas)   // bank refund (17) or cancel (28), VAS refund
{
    json r = O(in, "stPaymentRequest");
    int type = (int)N(r, "typeOfPayment"), sub = (int)N(r, "subtypeOfPayment");
    int64_t amount = N(r, "payAmount");
    const Currency* c = currency((int)N(r, "payAmountCurrencyCode"));
    if (!c || amount <= 0 || (vas ? !type : !(type == 17 && sub >= 4 && sub <= 8) && type != 28)) return E_PARAM;
    const App* a = app((int)N(r, "bankBkmId"), !vas);
    if (!a) return E_NOTFOUND;
    if (type != 28) { r["stanNo"] = ++stanCounter; r["batchNo"] = zNo; }
    Bytes term = B(r, "terminalId");
    string o = rule('-') + center(a->name) + center(vas ? "ÖDEME UYGULAMASI İADE" : type == 28 ? "BANKA İPTAL" : "BANKA İADE");
    o += pad("TARİH: " + now("%d.%m.%Y"), "SAAT: " + now("%H:%M"));
    if (!term.empty()) o += "TERMİNAL: " + cut(string(term.begin(), term.end())) + "\n";
    o += pad("TİP/ALT TİP", to_string(type) + "/" + to_string(sub)) + pad("BATCH/STAN", to_string(N(r, "batchNo")) + "/" + to_string(N(r, "stanNo")));
    if (N(r, "payAmountBonus")) o += pad("PUAN", mon(N(r, "payAmountBonus")));
    if (!S(r, "PaymentProvisionId").empty()) o += "PROVİZYON: " + S(r, "PaymentProvisionId") + "\n";
    paper(o + pad("TUTAR", string(c->name) + " " + mon(amount)) + rule('-'));
    out["stPaymentRequest"] = r;
    return OK;
}

JSON_EXPORT(FP3_FunctionBankingRefund) { return refund(in, out, false); }
JSON_EXPORT(FP3_FunctionVasPaymentRefund) { return refund(in, out, true); }

JSON_EXPORT(FP3_FunctionBankingBatch)   // end of day for one bank, or for all (0)
{
    int id = (int)N(in, "u16BKMId");
    if (id && !app(id, true)) return E_NOTFOUND;
    json r = json::array();
    string o = rule('-') + center("BANKA GÜN SONU");
    for (const App& a : apps) {
        if (a.type == 9 || (id && a.bkm != id)) continue;
        auto& b = bankBatch[a.bkm];
        o += pad(a.name, to_string(b.first) + " İŞLEM " + mon(b.second));
        b = {0, 0};
        r.push_back({{"u16BKMId", a.bkm}, {"retcode", 0}});
    }
    paper(o + rule('-'));
    out = {{"numberOfBank", r.size()}, {"stBankResponse", r}};
    return OK;
}

static uint32_t noted(uint32_t hInt, const char* what) { LOCK; if (hInt != 1) return E_HANDLE; note(what); return OK; }
EXPORT uint32_t FP3_FunctionBankingParameter(uint32_t hInt, int32_t) { return noted(hInt, "BANKA PARAMETRELERİ YÜKLENDİ"); }
EXPORT uint32_t FP3_FunctionEcrParameter(uint32_t hInt, int32_t) { return noted(hInt, "ÖKC PARAMETRELERİ YÜKLENDİ"); }
EXPORT uint32_t FP3_FunctionOpenDrawer(uint32_t hInt) { return noted(hInt, "ÇEKMECE AÇILDI"); }

// ---------------------------------------------------------------- file system: one bitmap directory

static const char* BITMAP_DIR = "BITMAP";

static void initFiles()   // it starts with an 8x8 monochrome logo
{
    if (!files.empty()) return;
    Bytes b = {'B', 'M', 94, 0, 0, 0, 0, 0, 0, 0, 62, 0, 0, 0, 40, 0, 0, 0, 8, 0, 0, 0, 8, 0, 0, 0, 1, 0, 1, 0};
    b.resize(62, 0);
    b[58] = b[59] = b[60] = 0xFF;   // palette: black, white
    for (int row = 0; row < 8; row++) b.insert(b.end(), {(uint8_t)(row % 2 ? 0xAA : 0x55), 0, 0, 0});
    files["BITMAP/LOGO.BMP"] = b;
}

static string rootPath(const uint8_t* path)   // a path is taken from the root, a leading '/' dropped
{
    string s = path ? string((const char*)path, strnlen((const char*)path, 512)) : "";
    return !s.empty() && s[0] == '/' ? s.substr(1) : s;
}

EXPORT uint32_t FP3_GetTlvData(uint32_t hInt, int32_t tag, uint8_t* data, int16_t maxLen, int16_t* dataLen)
{
    int16_t n = (int16_t)strlen(BITMAP_DIR);
    if (hInt != 1) return E_HANDLE;
    if (tag != 0xDFEDF8) return E_NOTFOUND;
    if (!data || maxLen < n) return E_PARAM;
    memcpy(data, BITMAP_DIR, n);
    if (maxLen > n) data[n] = 0;
    if (dataLen) *dataLen = n;
    return OK;
}

EXPORT uint32_t FP3_FileSystem_DirChange(uint32_t hInt, const char* name)
{
    string s = str(name);
    if (!s.empty() && s[0] == '/') s.erase(0, 1);
    return hInt != 1 ? E_HANDLE : s == BITMAP_DIR ? OK : E_NOTFOUND;
}

EXPORT uint32_t FP3_FileSystem_FileRemove(uint32_t hInt, const uint8_t* fileName)
{
    LOCK;
    if (hInt != 1) return E_HANDLE;
    initFiles();
    string n = rootPath(fileName);
    if (n.empty()) return E_PARAM;
    files.erase(n);   // absent is fine
    return OK;
}

EXPORT uint32_t FP3_FileSystem_FileWrite(uint32_t hInt, const uint8_t* fileName, int32_t offset, int32_t, const uint8_t* data, int16_t len)
{
    LOCK;
    if (hInt != 1) return E_HANDLE;
    initFiles();
    string n = rootPath(fileName);
    if (n.empty() || n.size() - (n.find_last_of('/') + 1) > 64 || offset < 0 || len < 0 || (len && !data) || offset + len > (4 << 20)) return E_PARAM;
    Bytes& f = files[n];
    if (f.size() < (size_t)(offset + len)) f.resize(offset + len, 0);
    if (len) memcpy(f.data() + offset, data, len);
    return OK;
}

JSON_EXPORT(FP3_FileSystem_DirListFiles)
{
    string dir = S(in, "dirName");
    if (!dir.empty() && dir[0] == '/') dir.erase(0, 1);
    if (dir != BITMAP_DIR) return E_NOTFOUND;
    initFiles();
    json r = json::array();
    for (auto& f : files)
        if (f.first.rfind(dir + "/", 0) == 0 && (int64_t)r.size() < N(in, "maxCount", 64))
            r.push_back({{"fileName", f.first.substr(dir.size() + 1)}, {"fileSize", f.second.size()}});
    out = {{"stFiles", r}, {"numberOfFiles", r.size()}};
    return OK;
}
