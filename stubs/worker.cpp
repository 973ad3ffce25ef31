/*
 * Stand-in for the SSXBarcode4 worker engine, DorreVik.Common.SSXBC4.4.0.38.0.ssm, which is not
 * to be had. It exports only the entry points that DorreVik.WinForms.SSXBC4 calls, and hands the
 * real work on: Debian's libzint encodes, libZXing (zxing-cpp 1.4) decodes.
 *
 * Symbologies:
 * - Patch Code: neither library handles it; writing it is an engine error.
 * - Industrial 2 of 5: libzint writes it, libZXing cannot read it. IATA, DataLogic and inverted
 *   2 of 5, BCD Matrix, Matrix 2 of 5, Code 32, the EAN add-ons and PostNet are never found.
 * Writer settings that libzint cannot apply are kept but not used: libzint prints the text under
 * the bars in its own font, so the text fonts, TextNotchPercent, the text gaps and
 * OutsideVerticalTextOffset do not change the image.
 * Reader settings: IncludeControlCharacters is kept only; AppendCheckSum off validates and strips
 * the Code 39 check character; CPUOptimizationEnabled on stops the decoder trying harder.
 * An image made by WorkerCreateBarcode stays under its handle until the process ends: the component
 * has no call that frees one.
 */
#include <zint.h>
#define ZX_USE_UTF8
#include <ZXing/ReadBarcode.h>

#include <algorithm>
#include <chrono>
#include <cstdint>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <map>
#include <mutex>
#include <string>
#include <vector>

// Engine errors, passed back to the managed side as they are.
enum {
	ERR_INSTANCE = 1,   // no engine instance with that id
	ERR_IMAGE = 2,      // no image under that handle
	ERR_INDEX = 3,      // no result or character at that index
	ERR_ENCODE = 4,     // the symbology cannot carry the data
	ERR_TOO_SMALL = 5,  // Width x Height is smaller than the barcode needs
	ERR_NO_ENCODER = 6, // the type has no encoder
	ERR_PARAMETER = 7   // a size or count the encoder cannot take
};

typedef int (*DesignRunProc)(int dwID);

struct Image {
	int width = 0, height = 0;
	std::vector<uint8_t> lum; // 0 black to 255 white, row after row
};

struct Found {
	int x = 0, y = 0, w = 0, h = 0;
	int px[4] = {}, py[4] = {};
	int skew = 0, confidence = 0, type = 0, validCheckSum = 0, checkSumChars = 0;
	std::string value;
	std::vector<uint8_t> data;
};

struct Engine {
	int debug = 0, errorLevel = 0, runTime = 0, designUser = 0;
	std::string logFile, performance = "No create or analyze has run yet";
	DesignRunProc designRun = nullptr;
	// writer
	intptr_t textFont = 0, outsideTextFont = 0;
	int adjustBarWidth = 1, autoSize = 1, showText = 3, checkSum = 0, textNotchPercent = 10;
	int horizontalWhiteSpace = 50, verticalWhiteSpace = 50, horizontalTextGap = 5, verticalTextGap = 0;
	int outsideVerticalTextOffset = 0, minimumBarHeight = 100, minimumBarWidth = 3;
	int height = 600, width = 600, type = 256, rows = -1, columns = -1, errorCorrectionLevel = -1;
	std::vector<uint8_t> data;
	int barWidth = 0, requiredWidth = 0, requiredHeight = 0;
	int rowsCreated = 0, columnsCreated = 0, errorCorrectionLevelUsed = -1;
	// reader
	int appendCheckSum = 1, maximumBarcodes = 100, inkColor = 1, includeControlCharacters = 0;
	int orientation = 0, returnPossibleBarcodes = 0, cpuOptimization = 0, barcodeTypes = 0x1FFFFFF;
	int areaX = 0, areaY = 0, areaWidth = 0, areaHeight = 0;
	std::vector<Found> results;
};

// One lock for all entry points: components on several threads share the engine's tables.
static std::mutex lock;
static std::map<int, Engine> engines;
static int nextEngine = 1;
static std::map<int, Image> images;
static int nextImage = 1;

// The BarcodeType enum's names, by its numbers.
static const char *typeNames[] = {"Unknown", "Industrial 2 of 5", "Interleaved 2 of 5", "IATA 2 of 5",
	"DataLogic 2 of 5", "Inverted 2 of 5", "BCD Matrix", "Matrix 2 of 5", "Code 32", "Code 39",
	"Code 39 Extended", "Codabar", "Code 93", "Code 93 Extended", "Code 128", "EAN-13", "EAN-8",
	"UPC-A", "UPC-E", "Add-on 5", "Add-on 2", "EAN-128", "Patch Code", "PostNet", "PDF417", "Data Matrix"};

// The reader's bit mask bit for each BarcodeType enum number.
static int typeBit(int type)
{
	static const int bits[] = {0, 1, 2, 4, 8, 16, 32, 64, 128, 256, 8388608, 512, 1024, 16777216, 2048,
		4096, 8192, 16384, 32768, 65536, 131072, 262144, 524288, 1048576, 2097152, 4194304};
	return bits[type];
}

// Data Matrix sizes in libzint's order (option_2 1 to 30), which is DataMatrixSizes' order.
static const int dataMatrixSizes[30][2] = {{10, 10}, {12, 12}, {14, 14}, {16, 16}, {18, 18}, {20, 20},
	{22, 22}, {24, 24}, {26, 26}, {32, 32}, {36, 36}, {40, 40}, {44, 44}, {48, 48}, {52, 52}, {64, 64},
	{72, 72}, {80, 80}, {88, 88}, {96, 96}, {104, 104}, {120, 120}, {132, 132}, {144, 144}, {8, 18},
	{8, 32}, {12, 26}, {12, 36}, {16, 36}, {16, 48}};

static Engine *find(int id)
{
	auto it = engines.find(id);
	return it == engines.end() ? nullptr : &it->second;
}

// A string handed out through "ref string": Mono frees it.
static void giveString(char **out, const std::string &s)
{
	*out = (char *)malloc(s.size() + 1);
	memcpy(*out, s.c_str(), s.size() + 1);
}

// Measures one create or analyze, keeps the time for WorkerGetPerformance and logs it in Debug.
struct Timed {
	Engine *e;
	const char *what;
	std::chrono::steady_clock::time_point start = std::chrono::steady_clock::now();
	Timed(Engine *engine, const char *name) : e(engine), what(name) {}
	int done(int ret, const std::string &detail)
	{
		double ms = std::chrono::duration<double, std::milli>(std::chrono::steady_clock::now() - start).count();
		char text[128];
		snprintf(text, sizeof text, "Total time: %.3f ms (%s)", ms, what);
		e->performance = text;
		if (e->debug && !e->logFile.empty()) {
			FILE *f = fopen(e->logFile.c_str(), "a");
			if (f) {
				fprintf(f, "%s %s result %d, %.3f ms\n", what, detail.c_str(), ret, ms);
				fclose(f);
			}
		}
		return ret;
	}
};

#define ENGINE(id) std::lock_guard<std::mutex> guard(lock); Engine *e = find(id); if (!e) return ERR_INSTANCE
#define SETTER(NAME, FIELD) \
	extern "C" int Worker##NAME(int id, int v) { ENGINE(id); e->FIELD = v; return 0; }
#define GETTER(NAME, FIELD) \
	extern "C" int Worker##NAME(int id, int *v) { ENGINE(id); *v = e->FIELD; return 0; }

extern "C" {

int WorkerInitialize(intptr_t *id)
{
	std::lock_guard<std::mutex> guard(lock);
	*id = nextEngine++;
	engines[(int)*id];
	return 0;
}

// The stand-in has no licensing: the licence handle is zero.
int WorkerInitialize2(int id, intptr_t *licence)
{
	ENGINE(id);
	*licence = 0;
	return 0;
}

int WorkerSetRunTime(int id, int mode)
{
	ENGINE(id);
	e->runTime = mode;
	return 0;
}

int DesignRun(int id, DesignRunProc proc, int user)
{
	ENGINE(id);
	e->designRun = proc;
	e->designUser = user;
	return 0;
}

int WorkerDestroy(int id)
{
	std::lock_guard<std::mutex> guard(lock);
	return engines.erase(id) ? 0 : ERR_INSTANCE;
}

int WorkerCanDestroy()
{
	std::lock_guard<std::mutex> guard(lock);
	return engines.empty();
}

int WorkerGetDebugLogFile(int id, char **v)
{
	ENGINE(id);
	giveString(v, e->logFile);
	return 0;
}

int WorkerSetDebugLogFile(int id, const char *v)
{
	ENGINE(id);
	e->logFile = v ? v : "";
	return 0;
}

int WorkerGetPerformance(int id, char **v)
{
	ENGINE(id);
	giveString(v, e->performance);
	return 0;
}

int WorkerSetTextFont(int id, intptr_t font)
{
	ENGINE(id);
	e->textFont = font;
	return 0;
}

int WorkerSetOutsideTextFont(int id, intptr_t font)
{
	ENGINE(id);
	e->outsideTextFont = font;
	return 0;
}

int WorkerSetMakeBarcodeDataValue(int id, const uint8_t *data, int length)
{
	ENGINE(id);
	e->data.assign(data, data + std::max(length, 0));
	return 0;
}

int WorkerGetArea(int id, int *x, int *y, int *w, int *h)
{
	ENGINE(id);
	*x = e->areaX, *y = e->areaY, *w = e->areaWidth, *h = e->areaHeight;
	return 0;
}

int WorkerSetArea(int id, int x, int y, int w, int h)
{
	ENGINE(id);
	e->areaX = x, e->areaY = y, e->areaWidth = w, e->areaHeight = h;
	return 0;
}

} // extern "C"

GETTER(GetDebug, debug) SETTER(SetDebug, debug)
GETTER(GetErrorLevel, errorLevel) SETTER(SetErrorLevel, errorLevel)
SETTER(SetAdjustBarWidth, adjustBarWidth) SETTER(SetAutoSize, autoSize) SETTER(SetShowText, showText)
SETTER(SetCheckSum, checkSum) SETTER(SetTextNotchPercent, textNotchPercent)
SETTER(SetHorizontalWhiteSpace, horizontalWhiteSpace) SETTER(SetVerticalWhiteSpace, verticalWhiteSpace)
SETTER(SetHorizontalTextGap, horizontalTextGap) SETTER(SetVerticalTextGap, verticalTextGap)
SETTER(SetOutsideVerticalTextOffset, outsideVerticalTextOffset)
SETTER(SetMinimumBarHeight, minimumBarHeight) SETTER(SetMinimumBarWidth, minimumBarWidth)
SETTER(SetHeight, height) SETTER(SetWidth, width) SETTER(SetBarcodeType, type)
SETTER(SetMakeBarcode2DRows, rows) SETTER(SetMakeBarcode2DColumns, columns)
SETTER(SetMakeBarcodeErrorCorrectionLevel, errorCorrectionLevel)
GETTER(GetBarWidth, barWidth) GETTER(GetRequiredWidth, requiredWidth) GETTER(GetRequiredHeight, requiredHeight)
GETTER(GetMakeBarcode2DRowsCreated, rowsCreated) GETTER(GetMakeBarcode2DColumnsCreated, columnsCreated)
GETTER(GetMakeBarcodeErrorCorrectionLevelUsed, errorCorrectionLevelUsed)
GETTER(GetAppendCheckSum, appendCheckSum) SETTER(SetAppendCheckSum, appendCheckSum)
GETTER(GetMaximumBarcodes, maximumBarcodes) SETTER(SetMaximumBarcodes, maximumBarcodes)
GETTER(GetInkColor, inkColor) SETTER(SetInkColor, inkColor)
GETTER(GetIncludeControlCharacters, includeControlCharacters)
SETTER(SetIncludeControlCharacters, includeControlCharacters)
GETTER(GetOrientation, orientation) SETTER(SetOrientation, orientation)
GETTER(GetReturnPossibleBarcodes, returnPossibleBarcodes)
SETTER(SetReturnPossibleBarcodes, returnPossibleBarcodes)
GETTER(GetCPUOptimizationEnabled, cpuOptimization) SETTER(SetCPUOptimizationEnabled, cpuOptimization)
GETTER(GetBarcodeTypes, barcodeTypes) SETTER(SetBarcodeTypes, barcodeTypes)

/*** Writing ***/

// libzint's symbology for the writer's type code, 0 where none.
static int zintSymbology(int type)
{
	switch (type) {
	case 1: return BARCODE_C25IND;
	case 2: return BARCODE_C25INTER;
	case 256: return BARCODE_CODE39;
	case 512: return BARCODE_CODABAR;
	case 1024: case 16777216: return BARCODE_CODE93;
	case 2048: return BARCODE_CODE128;
	case 4096: case 8192: return BARCODE_EANX;
	case 16384: return BARCODE_UPCA;
	case 32768: return BARCODE_UPCE;
	case 262144: return BARCODE_GS1_128;
	case 8388608: return BARCODE_EXCODE39;
	case 2097152: return BARCODE_PDF417;
	case 4194304: return BARCODE_DATAMATRIX;
	}
	return 0;
}

// Encodes the engine's data with thin bars barWidth pixels wide; the symbol is left in *out.
static int encode(Engine *e, int barWidth, zint_symbol **out)
{
	int symbology = zintSymbology(e->type);
	if (!symbology)
		return ERR_NO_ENCODER;
	zint_symbol *s = ZBarcode_Create();
	*out = s;
	s->symbology = symbology;
	s->input_mode = symbology == BARCODE_GS1_128 ? GS1_MODE : DATA_MODE;
	s->show_hrt = e->showText != 0;
	s->scale = barWidth / 2.0f; // libzint draws one module 2 * scale pixels wide
	if (symbology == BARCODE_PDF417) {
		s->option_1 = e->errorCorrectionLevel;
		s->option_2 = std::max(e->columns, 0);
		s->option_3 = std::max(e->rows, 0);
	} else if (symbology == BARCODE_DATAMATRIX) {
		if (e->rows != -1 || e->columns != -1) {
			for (int i = 0; i < 30 && !s->option_2; ++i)
				if (dataMatrixSizes[i][0] == e->rows && dataMatrixSizes[i][1] == e->columns)
					s->option_2 = i + 1;
			if (!s->option_2)
				return ERR_PARAMETER;
		}
	} else {
		s->height = std::max(e->minimumBarHeight, 1) / (float)barWidth;
		if (e->checkSum && (symbology == BARCODE_CODE39 || symbology == BARCODE_EXCODE39
				|| symbology == BARCODE_CODABAR || symbology == BARCODE_C25IND || symbology == BARCODE_C25INTER))
			s->option_2 = 1;
	}
	size_t length = e->data.size();
	if ((e->type == 4096 && length != 12 && length != 13) || (e->type == 8192 && length != 7 && length != 8))
		return ERR_ENCODE;
	if (ZBarcode_Encode_and_Buffer(s, e->data.data(), (int)length, 0) >= ZINT_ERROR)
		return ERR_ENCODE;
	return 0;
}

// The image size a symbol needs: its bitmap with the white space on each side.
static int neededWidth(const Engine *e, const zint_symbol *s)
{
	return s->bitmap_width + 2 * e->horizontalWhiteSpace;
}

static int neededHeight(const Engine *e, const zint_symbol *s)
{
	return s->bitmap_height + 2 * e->verticalWhiteSpace;
}

extern "C" int WorkerCreateBarcode(int id, int *handle)
{
	ENGINE(id);
	Timed timed(e, "create");
	int barWidth = std::max(e->minimumBarWidth, 1);
	zint_symbol *s = nullptr;
	int ret = encode(e, barWidth, &s);
	if (!ret && !e->autoSize && (neededWidth(e, s) > e->width || neededHeight(e, s) > e->height))
		ret = ERR_TOO_SMALL;
	// AdjustBarWidth: the widest bars that still fit Width x Height.
	while (!ret && !e->autoSize && e->adjustBarWidth) {
		zint_symbol *wider = nullptr;
		if (encode(e, barWidth + 1, &wider) == 0
				&& neededWidth(e, wider) <= e->width && neededHeight(e, wider) <= e->height) {
			ZBarcode_Delete(s);
			s = wider;
			barWidth++;
		} else {
			ZBarcode_Delete(wider);
			break;
		}
	}
	if (!ret) {
		int needW = neededWidth(e, s), needH = neededHeight(e, s);
		Image image;
		image.width = e->autoSize ? needW : e->width;
		image.height = e->autoSize ? needH : e->height;
		image.lum.assign((size_t)image.width * image.height, 255);
		int left = (image.width - s->bitmap_width) / 2, top = (image.height - s->bitmap_height) / 2;
		for (int y = 0; y < s->bitmap_height; ++y)
			for (int x = 0; x < s->bitmap_width; ++x)
				image.lum[(size_t)(top + y) * image.width + left + x] =
					s->bitmap[((size_t)y * s->bitmap_width + x) * 3] < 128 ? 0 : 255;
		*handle = nextImage++;
		images[*handle] = std::move(image);
		e->barWidth = barWidth;
		e->requiredWidth = needW;
		e->requiredHeight = needH;
		e->rowsCreated = e->columnsCreated = 0;
		if (s->symbology == BARCODE_DATAMATRIX) {
			e->rowsCreated = s->rows;
			e->columnsCreated = s->width;
		} else if (s->symbology == BARCODE_PDF417) {
			e->rowsCreated = s->rows;
			e->columnsCreated = (s->width - 69) / 17; // start, two row indicators and stop are 69 modules
			e->errorCorrectionLevelUsed = s->option_1;
			if (s->option_1 < 0) { // libzint chose the level: read it back from the symbol
				const Image &made = images[*handle];
				ZXing::Result r = ZXing::ReadBarcode({made.lum.data(), made.width, made.height, ZXing::ImageFormat::Lum},
					ZXing::DecodeHints().setFormats(ZXing::BarcodeFormat::PDF417));
				e->errorCorrectionLevelUsed = r.isValid() ? atoi(r.ecLevel().c_str()) : -1;
			}
		}
	}
	ZBarcode_Delete(s);
	return timed.done(ret, "type " + std::to_string(e->type) + ", " + std::to_string(e->data.size()) + " bytes");
}

/*** Reading ***/

using namespace ZXing;

// The libZXing formats that the reader's bit mask asks for.
static BarcodeFormats formatsFor(int mask)
{
	BarcodeFormats f;
	if (mask & 2) f |= BarcodeFormat::ITF;
	if (mask & (256 | 8388608)) f |= BarcodeFormat::Code39;
	if (mask & 512) f |= BarcodeFormat::Codabar;
	if (mask & (1024 | 16777216)) f |= BarcodeFormat::Code93;
	if (mask & (2048 | 262144)) f |= BarcodeFormat::Code128;
	if (mask & 4096) f |= BarcodeFormat::EAN13;
	if (mask & 8192) f |= BarcodeFormat::EAN8;
	if (mask & 16384) f |= BarcodeFormat::UPCA;
	if (mask & 32768) f |= BarcodeFormat::UPCE;
	if (mask & 2097152) f |= BarcodeFormat::PDF417;
	if (mask & 4194304) f |= BarcodeFormat::DataMatrix;
	return f;
}

// The BarcodeType enum's number for a result; 0 where the mask does not ask for it.
static int typeOf(const Result &r, int mask)
{
	// Full ASCII text means the extended form of Code 39 or Code 93.
	bool basic = r.text().find_first_not_of("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ -.$/+%") == std::string::npos;
	int type = 0;
	switch (r.format()) {
	case BarcodeFormat::ITF: type = 2; break;
	case BarcodeFormat::Codabar: type = 11; break;
	case BarcodeFormat::Code128: type = r.symbologyIdentifier() == "]C1" ? 21 : 14; break;
	case BarcodeFormat::EAN13: type = 15; break;
	case BarcodeFormat::EAN8: type = 16; break;
	case BarcodeFormat::UPCA: type = 17; break;
	case BarcodeFormat::UPCE: type = 18; break;
	case BarcodeFormat::PDF417: type = 24; break;
	case BarcodeFormat::DataMatrix: type = 25; break;
	case BarcodeFormat::Code39:
		type = (mask & 256) && basic ? 9 : 10;
		break;
	case BarcodeFormat::Code93:
		type = (mask & 1024) && basic ? 12 : 13;
		break;
	default: break;
	}
	return (mask & typeBit(type)) ? type : 0;
}

// The check characters each symbology carries.
static int checkSumChars(int type, const Engine *e)
{
	switch (type) {
	case 9: case 10: return e->appendCheckSum ? 0 : 1;
	case 12: case 13: return 2;
	case 14: case 15: case 16: case 17: case 18: case 21: return 1;
	}
	return 0;
}

static int analyze(Engine *e, const Image &image, int *count)
{
	Timed timed(e, "analyze");
	*count = 0;
	e->results.clear();
	std::vector<uint8_t> inverted;
	const uint8_t *pixels = image.lum.data();
	if (e->inkColor == 2) { // White: light bars on dark ground
		inverted.resize(image.lum.size());
		std::transform(image.lum.begin(), image.lum.end(), inverted.begin(), [](uint8_t v) { return 255 - v; });
		pixels = inverted.data();
	}
	ImageView view(pixels, image.width, image.height, ImageFormat::Lum);
	int left = 0, top = 0;
	if (e->areaWidth > 0 && e->areaHeight > 0) {
		left = std::max(e->areaX, 0);
		top = std::max(e->areaY, 0);
		view = view.cropped(left, top, e->areaWidth, e->areaHeight);
	}
	BarcodeFormats formats = formatsFor(e->barcodeTypes);
	if (!formats.empty()) {
		DecodeHints hints;
		hints.setFormats(formats);
		hints.setTryHarder(!e->cpuOptimization);
		hints.setTryRotate(e->orientation != 1);
		hints.setTryCode39ExtendedMode((e->barcodeTypes & 8388608) != 0);
		hints.setValidateCode39CheckSum(!e->appendCheckSum);
		hints.setReturnErrors(e->returnPossibleBarcodes != 0);
		for (const Result &r : ReadBarcodes(view, hints)) {
			int type = typeOf(r, e->barcodeTypes);
			int angle = ((r.orientation() % 360) + 360) % 360;
			bool vertical = (angle > 45 && angle < 135) || (angle > 225 && angle < 315);
			if (!type || (e->orientation == 1 && vertical) || (e->orientation == 2 && !vertical))
				continue;
			if ((int)e->results.size() >= e->maximumBarcodes)
				break;
			Found f;
			const Position &p = r.position();
			for (int i = 0; i < 4; ++i) {
				f.px[i] = p[i].x + left;
				f.py[i] = p[i].y + top;
			}
			f.x = *std::min_element(f.px, f.px + 4);
			f.y = *std::min_element(f.py, f.py + 4);
			f.w = *std::max_element(f.px, f.px + 4) - f.x + 1;
			f.h = *std::max_element(f.py, f.py + 4) - f.y + 1;
			f.skew = r.orientation();
			f.type = type;
			f.validCheckSum = r.isValid();
			f.confidence = r.isValid() ? 100 : 50;
			f.checkSumChars = checkSumChars(type, e);
			f.value = r.text();
			f.data.assign(r.bytes().begin(), r.bytes().end());
			e->results.push_back(std::move(f));
		}
	}
	*count = (int)e->results.size();
	return timed.done(0, std::to_string(image.width) + "x" + std::to_string(image.height) + ", "
		+ std::to_string(*count) + " found");
}

extern "C" {

int WorkerAnalyzeBarcode(int id, int handle, int *count)
{
	ENGINE(id);
	auto it = images.find(handle);
	if (it == images.end())
		return ERR_IMAGE;
	return analyze(e, it->second, count);
}

// Rows of 1 bit per pixel, most significant bit first; color 1: a set bit is ink, 0: a clear bit is.
int WorkerAnalyzeBarcodeBitmap1bpp(int id, int height, int width, int stride, int color,
	const uint8_t *pixels, int *count)
{
	ENGINE(id);
	Image image;
	image.width = width;
	image.height = height;
	image.lum.resize((size_t)width * height);
	for (int y = 0; y < height; ++y)
		for (int x = 0; x < width; ++x) {
			int bit = (pixels[(size_t)y * stride + x / 8] >> (7 - x % 8)) & 1;
			image.lum[(size_t)y * width + x] = bit == color ? 0 : 255;
		}
	return analyze(e, image, count);
}

} // extern "C"

#define RESULT(id, index) \
	ENGINE(id); \
	if (index < 0 || index >= (int)e->results.size()) return ERR_INDEX; \
	const Found &f = e->results[index]

extern "C" {

int WorkerGetResultArea(int id, int index, int *x, int *y, int *w, int *h)
{
	RESULT(id, index);
	*x = f.x, *y = f.y, *w = f.w, *h = f.h;
	return 0;
}

#define POINT(N) \
	int WorkerGetResultPoint##N(int id, int index, int *x, int *y) \
	{ RESULT(id, index); *x = f.px[N - 1], *y = f.py[N - 1]; return 0; }
POINT(1) POINT(2) POINT(3) POINT(4)

#define RESULT_INT(NAME, FIELD) \
	int WorkerGetResult##NAME(int id, int index, int *v) { RESULT(id, index); *v = f.FIELD; return 0; }
RESULT_INT(Skew, skew) RESULT_INT(Confidence, confidence) RESULT_INT(Type, type)
RESULT_INT(ValidCheckSum, validCheckSum) RESULT_INT(NumberCheckSumChars, checkSumChars)

int WorkerGetResultLength(int id, int index, int *v)
{
	RESULT(id, index);
	*v = (int)f.data.size();
	return 0;
}

int WorkerGetResultValue(int id, int index, char **v)
{
	RESULT(id, index);
	giveString(v, f.value);
	return 0;
}

int WorkerGetResultName(int id, int index, char **v)
{
	RESULT(id, index);
	giveString(v, typeNames[f.type]);
	return 0;
}

int WorkerGetResultData(int id, int index, int charIndex, char *v)
{
	RESULT(id, index);
	if (charIndex < 0 || charIndex >= (int)f.data.size())
		return ERR_INDEX;
	*v = (char)f.data[charIndex];
	return 0;
}

int WorkerGetResultDataAsByte(int id, int index, int charIndex, uint8_t *v)
{
	RESULT(id, index);
	if (charIndex < 0 || charIndex >= (int)f.data.size())
		return ERR_INDEX;
	*v = f.data[charIndex];
	return 0;
}

} // extern "C"
