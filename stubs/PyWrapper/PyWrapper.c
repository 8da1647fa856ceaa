/* Stand-in for the native PyWrapper.dll, which cannot be had: it embeds the machine's libpython3
   and gives the three entry points that PythonCommonWrapper calls. PythonWrapper.dll.config maps
   their decorated names (_Py_Init@0, _Py_ExecuteScript@20, _Py_UnInit@0) to these functions. */
#define _GNU_SOURCE
#include <Python.h>
#include <dlfcn.h>
#include <string.h>

/* size of each buffer that the caller allocates for the output and the error text */
#define BUFFER_SIZE 100

void Py_Init(void)
{
    /* the stdlib's extension modules take their symbols from a libpython that is loaded globally */
    Dl_info python;
    if (dladdr((void *)Py_InitializeEx, &python))
        dlopen(python.dli_fname, RTLD_NOW | RTLD_GLOBAL | RTLD_NOLOAD);
    Py_InitializeEx(0);
}

void Py_UnInit(void)
{
    Py_FinalizeEx();
}

/* copies what was written to a captured stream into buf, as UTF-8, at most BUFFER_SIZE bytes */
static void copy_stream(PyObject *stream, char *buf, int *len)
{
    Py_ssize_t size = 0;
    PyObject *text = PyObject_CallMethod(stream, "getvalue", NULL);
    const char *utf8 = text ? PyUnicode_AsUTF8AndSize(text, &size) : NULL;
    *len = 0;
    if (utf8 != NULL)
    {
        *len = size > BUFFER_SIZE ? BUFFER_SIZE : (int)size;
        memcpy(buf, utf8, *len);
    }
    Py_XDECREF(text);
}

/* runs the script as __main__ with sys.stdout and sys.stderr captured; a traceback goes to the error text */
int Py_ExecuteScript(const char *path, char *msg, int *msgLen, char *errMsg, int *errMsgLen)
{
    PyObject *io = PyImport_ImportModule("io");
    PyObject *out = PyObject_CallMethod(io, "StringIO", NULL);
    PyObject *err = PyObject_CallMethod(io, "StringIO", NULL);
    PyObject *runpy = PyImport_ImportModule("runpy");
    PyObject *result;
    PySys_SetObject("stdout", out);
    PySys_SetObject("stderr", err);
    result = PyObject_CallMethod(runpy, "run_path", "sOs", path, Py_None, "__main__");
    if (result == NULL)
    {
        if (PyErr_ExceptionMatches(PyExc_SystemExit))
            PyErr_Clear();
        else
            PyErr_Print();
    }
    PySys_SetObject("stdout", PySys_GetObject("__stdout__"));
    PySys_SetObject("stderr", PySys_GetObject("__stderr__"));
    copy_stream(out, msg, msgLen);
    copy_stream(err, errMsg, errMsgLen);
    Py_XDECREF(result);
    Py_DECREF(runpy);
    Py_DECREF(out);
    Py_DECREF(err);
    Py_DECREF(io);
    return result != NULL;
}
