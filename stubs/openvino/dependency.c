/*
 * Stand-in for each library that OpenVINO 2021's C API is loaded after (tbb, ngraph, the
 * inference engine and its readers, the CPU plugin): the bindings only check that the files exist
 * and load them first. The C API stand-in (inference_engine_c_api.c) needs nothing from them.
 */
int openvino_stand_in_dependency;
