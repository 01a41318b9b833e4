/*
 * Stand-in for OpenVINO 2021's inference engine C API (libinference_engine_c_api.so), which
 * neither Debian nor NuGet serves here. It exports every function the bindings bind by name.
 * The engine core can be created and reports no device: no network can be read or loaded, and
 * the calls that need a network, a device or a request fail with a status code. Memory blobs work,
 * since they need no device. Own code, written from the C API's published declarations.
 */
#include <stdlib.h>
#include <string.h>

typedef enum {
	OK = 0, GENERAL_ERROR = -1, NOT_IMPLEMENTED = -2, NETWORK_NOT_LOADED = -3,
	PARAMETER_MISMATCH = -4, NOT_FOUND = -5, OUT_OF_BOUNDS = -6, UNEXPECTED = -7,
	REQUEST_BUSY = -8, RESULT_NOT_READY = -9, NOT_ALLOCATED = -10, INFER_NOT_STARTED = -11,
	NETWORK_NOT_READ = -12
} IEStatusCode;

typedef struct { const char *api_version; } ie_version_t;
typedef struct { size_t ranks; size_t dims[8]; } dimensions_t;
typedef struct { int layout; dimensions_t dims; int precision; } tensor_desc_t;
typedef struct { char **devices; size_t num_devices; } ie_available_devices_t;
typedef struct { void *versions; size_t num_vers; } ie_core_versions_t;
typedef struct { void *shapes; size_t shape_num; } input_shapes_t;

typedef struct { int created; } ie_core_t;

typedef struct {
	tensor_desc_t desc;
	void *buffer;
	int owns;
} ie_blob_t;

static const char version[] = "2021.4 (stand-in, no devices)";

ie_version_t ie_c_api_version(void) { ie_version_t v = { version }; return v; }
void ie_version_free(ie_version_t *v) { if (v) v->api_version = NULL; }
void ie_param_free(void *p) { (void)p; }

IEStatusCode ie_core_create(const char *xml, ie_core_t **core)
{
	(void)xml;
	if (!core) return GENERAL_ERROR;
	*core = calloc(1, sizeof(ie_core_t));
	if (!*core) return NOT_ALLOCATED;
	(*core)->created = 1;
	return OK;
}

void ie_core_free(ie_core_t **core) { if (core && *core) { free(*core); *core = NULL; } }

IEStatusCode ie_core_get_available_devices(ie_core_t *core, ie_available_devices_t *devices)
{
	if (!core || !devices) return GENERAL_ERROR;
	devices->devices = NULL;
	devices->num_devices = 0;
	return OK;
}

void ie_core_available_devices_free(ie_available_devices_t *devices)
{
	if (devices) { free(devices->devices); devices->devices = NULL; devices->num_devices = 0; }
}

/* No device exists, so none has versions. */
IEStatusCode ie_core_get_versions(ie_core_t *core, const char *device, ie_core_versions_t *versions)
{
	(void)core; (void)device;
	if (versions) { versions->versions = NULL; versions->num_vers = 0; }
	return NOT_FOUND;
}
void ie_core_versions_free(ie_core_versions_t *versions) { if (versions) { versions->versions = NULL; versions->num_vers = 0; } }

/* No reader plugin: networks can't be read. */
IEStatusCode ie_core_read_network(ie_core_t *c, const char *x, const char *w, void **n) { (void)c; (void)x; (void)w; if (n) *n = NULL; return NETWORK_NOT_READ; }
IEStatusCode ie_core_read_network_from_memory(ie_core_t *c, const unsigned char *x, size_t s, ie_blob_t *w, void **n) { (void)c; (void)x; (void)s; (void)w; if (n) *n = NULL; return NETWORK_NOT_READ; }
/* No device to load a network on. */
IEStatusCode ie_core_load_network(ie_core_t *c, void *n, const char *d, void *cfg, void **e) { (void)c; (void)n; (void)d; (void)cfg; if (e) *e = NULL; return NOT_FOUND; }
IEStatusCode ie_core_set_config(ie_core_t *c, void *cfg, const char *d) { (void)c; (void)cfg; (void)d; return NOT_FOUND; }
IEStatusCode ie_core_register_plugin(ie_core_t *c, const char *p, const char *d) { (void)c; (void)p; (void)d; return NOT_IMPLEMENTED; }
IEStatusCode ie_core_register_plugins(ie_core_t *c, const char *x) { (void)c; (void)x; return NOT_IMPLEMENTED; }
IEStatusCode ie_core_unregister_plugin(ie_core_t *c, const char *d) { (void)c; (void)d; return NOT_FOUND; }
IEStatusCode ie_core_add_extension(ie_core_t *c, const char *p, const char *d) { (void)c; (void)p; (void)d; return NOT_FOUND; }
IEStatusCode ie_core_get_metric(ie_core_t *c, const char *d, const char *m, void *p) { (void)c; (void)d; (void)m; (void)p; return NOT_FOUND; }
IEStatusCode ie_core_get_config(ie_core_t *c, const char *d, const char *k, void *p) { (void)c; (void)d; (void)k; (void)p; return NOT_FOUND; }

/* No executable network, request or network object is ever handed out. */
void ie_exec_network_free(void **e) { if (e) *e = NULL; }
IEStatusCode ie_exec_network_create_infer_request(void *e, void **r) { (void)e; if (r) *r = NULL; return NETWORK_NOT_LOADED; }
IEStatusCode ie_exec_network_get_metric(void *e, const char *m, void *p) { (void)e; (void)m; (void)p; return NETWORK_NOT_LOADED; }
IEStatusCode ie_exec_network_set_config(void *e, void *c) { (void)e; (void)c; return NETWORK_NOT_LOADED; }
IEStatusCode ie_exec_network_get_config(void *e, const char *k, void *p) { (void)e; (void)k; (void)p; return NETWORK_NOT_LOADED; }
void ie_infer_request_free(void **r) { if (r) *r = NULL; }
IEStatusCode ie_infer_request_get_blob(void *r, const char *n, ie_blob_t **b) { (void)r; (void)n; if (b) *b = NULL; return INFER_NOT_STARTED; }
IEStatusCode ie_infer_request_set_blob(void *r, const char *n, ie_blob_t *b) { (void)r; (void)n; (void)b; return INFER_NOT_STARTED; }
IEStatusCode ie_infer_request_infer(void *r) { (void)r; return INFER_NOT_STARTED; }
IEStatusCode ie_infer_request_infer_async(void *r) { (void)r; return INFER_NOT_STARTED; }
IEStatusCode ie_infer_set_completion_callback(void *r, void *c) { (void)r; (void)c; return INFER_NOT_STARTED; }
IEStatusCode ie_infer_request_wait(void *r, long t) { (void)r; (void)t; return INFER_NOT_STARTED; }
IEStatusCode ie_infer_request_set_batch(void *r, size_t s) { (void)r; (void)s; return INFER_NOT_STARTED; }
void ie_network_free(void **n) { if (n) *n = NULL; }
IEStatusCode ie_network_get_name(void *n, char **s) { (void)n; if (s) *s = NULL; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_inputs_number(void *n, size_t *s) { (void)n; if (s) *s = 0; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_input_name(void *n, size_t i, char **s) { (void)n; (void)i; if (s) *s = NULL; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_input_precision(void *n, const char *s, int *p) { (void)n; (void)s; (void)p; return NETWORK_NOT_READ; }
IEStatusCode ie_network_set_input_precision(void *n, const char *s, int p) { (void)n; (void)s; (void)p; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_input_layout(void *n, const char *s, int *l) { (void)n; (void)s; (void)l; return NETWORK_NOT_READ; }
IEStatusCode ie_network_set_input_layout(void *n, const char *s, int l) { (void)n; (void)s; (void)l; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_input_dims(void *n, const char *s, dimensions_t *d) { (void)n; (void)s; (void)d; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_input_resize_algorithm(void *n, const char *s, int *a) { (void)n; (void)s; (void)a; return NETWORK_NOT_READ; }
IEStatusCode ie_network_set_input_resize_algorithm(void *n, const char *s, int a) { (void)n; (void)s; (void)a; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_color_format(void *n, const char *s, int *f) { (void)n; (void)s; (void)f; return NETWORK_NOT_READ; }
IEStatusCode ie_network_set_color_format(void *n, const char *s, int f) { (void)n; (void)s; (void)f; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_input_shapes(void *n, input_shapes_t *s) { (void)n; (void)s; return NETWORK_NOT_READ; }
IEStatusCode ie_network_reshape(void *n, input_shapes_t s) { (void)n; (void)s; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_outputs_number(void *n, size_t *s) { (void)n; if (s) *s = 0; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_output_name(void *n, size_t i, char **s) { (void)n; (void)i; if (s) *s = NULL; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_output_precision(void *n, const char *s, int *p) { (void)n; (void)s; (void)p; return NETWORK_NOT_READ; }
IEStatusCode ie_network_set_output_precision(void *n, const char *s, int p) { (void)n; (void)s; (void)p; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_output_layout(void *n, const char *s, int *l) { (void)n; (void)s; (void)l; return NETWORK_NOT_READ; }
IEStatusCode ie_network_set_output_layout(void *n, const char *s, int l) { (void)n; (void)s; (void)l; return NETWORK_NOT_READ; }
IEStatusCode ie_network_get_output_dims(void *n, const char *s, dimensions_t *d) { (void)n; (void)s; (void)d; return NETWORK_NOT_READ; }
void ie_network_input_shapes_free(input_shapes_t *s) { if (s) { s->shapes = NULL; s->shape_num = 0; } }
void ie_network_name_free(char **s) { if (s) { free(*s); *s = NULL; } }

/* Memory blobs. */
static size_t element_size(int precision)
{
	switch (precision) {
	case 10: case 70: return 4;          /* FP32, I32 */
	case 11: case 20: case 30: case 60: return 2; /* FP16, Q78, I16, U16 */
	case 72: case 73: return 8;          /* I64, U64 */
	case 40: case 50: case 71: return 1; /* U8, I8, BIN */
	default: return 0;
	}
}

static size_t element_count(const dimensions_t *dims)
{
	size_t count = 1, i;
	if (dims->ranks > 8) return 0;
	for (i = 0; i < dims->ranks; i++) count *= dims->dims[i];
	return count;
}

IEStatusCode ie_blob_make_memory(const tensor_desc_t *desc, ie_blob_t **blob)
{
	size_t size;
	if (!desc || !blob) return GENERAL_ERROR;
	size = element_count(&desc->dims) * element_size(desc->precision);
	if (size == 0) return PARAMETER_MISMATCH;
	*blob = calloc(1, sizeof(ie_blob_t));
	if (!*blob) return NOT_ALLOCATED;
	(*blob)->desc = *desc;
	(*blob)->buffer = calloc(1, size);
	if (!(*blob)->buffer) { free(*blob); *blob = NULL; return NOT_ALLOCATED; }
	(*blob)->owns = 1;
	return OK;
}

IEStatusCode ie_blob_make_memory_from_preallocated(const tensor_desc_t *desc, void *ptr, size_t size, ie_blob_t **blob)
{
	if (!desc || !ptr || !blob) return GENERAL_ERROR;
	if (size < element_count(&desc->dims) * element_size(desc->precision)) return PARAMETER_MISMATCH;
	*blob = calloc(1, sizeof(ie_blob_t));
	if (!*blob) return NOT_ALLOCATED;
	(*blob)->desc = *desc;
	(*blob)->buffer = ptr;
	return OK;
}

IEStatusCode ie_blob_make_memory_with_roi(const ie_blob_t *b, const void *roi, ie_blob_t **r) { (void)b; (void)roi; if (r) *r = NULL; return NOT_IMPLEMENTED; }
IEStatusCode ie_blob_make_memory_nv12(const ie_blob_t *y, const ie_blob_t *uv, ie_blob_t **r) { (void)y; (void)uv; if (r) *r = NULL; return NOT_IMPLEMENTED; }
IEStatusCode ie_blob_make_memory_i420(const ie_blob_t *y, const ie_blob_t *u, const ie_blob_t *v, ie_blob_t **r) { (void)y; (void)u; (void)v; if (r) *r = NULL; return NOT_IMPLEMENTED; }

IEStatusCode ie_blob_size(ie_blob_t *blob, int *size)
{
	if (!blob || !size) return GENERAL_ERROR;
	*size = (int)element_count(&blob->desc.dims);
	return OK;
}

IEStatusCode ie_blob_byte_size(ie_blob_t *blob, int *size)
{
	if (!blob || !size) return GENERAL_ERROR;
	*size = (int)(element_count(&blob->desc.dims) * element_size(blob->desc.precision));
	return OK;
}

void ie_blob_deallocate(ie_blob_t **blob)
{
	if (blob && *blob && (*blob)->owns) { free((*blob)->buffer); (*blob)->buffer = NULL; }
}

IEStatusCode ie_blob_get_buffer(const ie_blob_t *blob, void **buffer) { if (!blob || !buffer) return GENERAL_ERROR; *buffer = blob->buffer; return OK; }
IEStatusCode ie_blob_get_cbuffer(const ie_blob_t *blob, const void **buffer) { if (!blob || !buffer) return GENERAL_ERROR; *buffer = blob->buffer; return OK; }
IEStatusCode ie_blob_get_dims(const ie_blob_t *blob, dimensions_t *dims) { if (!blob || !dims) return GENERAL_ERROR; *dims = blob->desc.dims; return OK; }
IEStatusCode ie_blob_get_layout(const ie_blob_t *blob, int *layout) { if (!blob || !layout) return GENERAL_ERROR; *layout = blob->desc.layout; return OK; }
IEStatusCode ie_blob_get_precision(const ie_blob_t *blob, int *precision) { if (!blob || !precision) return GENERAL_ERROR; *precision = blob->desc.precision; return OK; }

void ie_blob_free(ie_blob_t **blob)
{
	if (blob && *blob) {
		if ((*blob)->owns) free((*blob)->buffer);
		free(*blob);
		*blob = NULL;
	}
}
