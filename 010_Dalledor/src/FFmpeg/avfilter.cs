using System;
using static FFmpeg.macro;

#pragma warning disable format

namespace FFmpeg
{
    /// <summary>
    /// libavfilter native bindings
    /// </summary>
    [Native.LibraryImports]
    [Native.VersionFunction("avfilter_version", typeof(FFmpegVersion), typeof(VersionChecker))]
    [Native.MinimumVersion(08, 12, 100)]
    [Native.MaximumVersion(08, 255, 255)]
    internal sealed unsafe partial class avfilter : IDisposable
    {
    #region buffersink.h
        //
        // Summary:
        //     Get a frame with filtered data from sink and put it in frame.
        //
        // Returns:
        //     a non-negative number in case of success, a negative AVERROR code on failure.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVFrame*, int, int> av_buffersink_get_frame_flags;
        //
        // Summary:
        //     Set the frame size for an audio buffer sink.
        //
        // Remarks:
        //     All calls to av_buffersink_get_buffer_ref will return a buffer with exactly the
        //     specified number of samples, or AVERROR(EAGAIN) if there is not enough. The last
        //     buffer at EOF will be padded with 0.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, uint, void> av_buffersink_set_frame_size;
        //
        // Summary:
        //     Get the media type of a filter link.
        //
        // Returns:
        //     a media type, AVMEDIA_TYPE_VIDEO for video, AVMEDIA_TYPE_AUDIO for audio
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVMediaType> av_buffersink_get_type;
        //
        // Summary:
        //     Return the timebase of the stream.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVRational> av_buffersink_get_time_base;
        /// <summary>
        /// Returns the sink's format as a plain int. It is an AVPixelFormat value when
        /// av_buffersink_get_type reports video and an AVSampleFormat value when it reports audio.
        /// The same number means different things in the two enums, so check the type before
        /// casting. Formats are negotiated during avfilter_graph_config, so the value is only
        /// meaningful after that call has succeeded. Frames taken from the sink carry the same
        /// format in their own format field.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, int> av_buffersink_get_format;
        //
        // Summary:
        //     Return the frame rate of the stream.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVRational> av_buffersink_get_frame_rate;
        //
        // Summary:
        //     Return the width and height of the frames.
        //
        // Returns:
        //     width of the frames.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, int> av_buffersink_get_w;
        //
        // Summary:
        //     Return the width and height of the frames.
        //
        // Returns:
        //     height of the frames.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, int> av_buffersink_get_h;
        //
        // Summary:
        //     Return the sample aspect ratio of the stream.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVRational> av_buffersink_get_sample_aspect_ratio;
        //
        // Summary:
        //     Return the number of channels.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, int> av_buffersink_get_channels;
        /// <summary>
        /// Returns the channel layout as a bit mask with one bit per channel position. When the
        /// layout is known, the number of set bits equals the count from
        /// av_buffersink_get_channels. A value of 0 means the layout is unspecified and only the
        /// channel count is known. Like the other getters here, it reads the negotiated link and is
        /// only meaningful after the graph is configured.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, ulong> av_buffersink_get_channel_layout;
        //
        // Summary:
        //     Return the sample rate of the stream.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, int> av_buffersink_get_sample_rate;
        /// <summary>
        /// Returns the hardware frames context of the sink's input link, or NULL when frames are in
        /// system memory. The pointer is borrowed from the link and stays valid only while the
        /// graph lives. Take a reference with av_buffer_ref before storing it elsewhere, such as in
        /// an encoder context, and release that reference with av_buffer_unref.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVBufferRef*> av_buffersink_get_hw_frames_ctx;
        //
        // Summary:
        //     Get a frame with filtered data from sink and put it in frame.
        //
        // Returns:
        //     a non-negative number in case of success, a negative AVERROR code on failure.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVFrame*, int> av_buffersink_get_frame;
        //
        // Summary:
        //     Get a frame with filtered data from sink and put it in frame.
        //
        // Returns:
        //     a non-negative number in case of success, a negative AVERROR code on failure.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVFrame*, int, int> av_buffersink_get_samples;
    #endregion

    #region buffersrc.h
        //
        // Summary:
        //     Allocate a new AVBufferSrcParameters instance. It should be freed by the caller
        //     with av_free().
        public readonly delegate* unmanaged[Cdecl]<AVBufferSrcParameters*> av_buffersrc_parameters_alloc;
        //
        // Summary:
        //     Initialize the buffersrc or abuffersrc filter with the provided parameters. This
        //     function may be called multiple times, the later calls override the previous
        //     ones. Some of the parameters may also be set through AVOptions, then whatever
        //     method is used last takes precedence.
        //
        // Parameters:
        //   ctx:
        //     an instance of the buffersrc or abuffersrc filter
        //
        //   param:
        //     the stream parameters. The frames later passed to this filter must conform to
        //     those parameters. All the allocated fields in param remain owned by the caller,
        //     libavfilter will make internal copies or references when necessary.
        //
        // Returns:
        //     0 on success, a negative AVERROR code on failure.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVBufferSrcParameters*, int> av_buffersrc_parameters_set;
        //
        // Summary:
        //     Add a frame to the buffer source.
        //
        // Parameters:
        //   ctx:
        //     an instance of the buffersrc filter
        //
        //   frame:
        //     frame to be added. If the frame is reference counted, this function will take
        //     ownership of the reference(s) and reset the frame. Otherwise the frame data will
        //     be copied. If this function returns an error, the input frame is not touched.
        //
        // Returns:
        //     0 on success, a negative AVERROR on error.
        //
        // Remarks:
        //     This function is equivalent to av_buffersrc_add_frame_flags() with the AV_BUFFERSRC_FLAG_KEEP_REF
        //     flag.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVFrame*, int> av_buffersrc_write_frame;
        //
        // Summary:
        //     Add a frame to the buffer source.
        //
        // Parameters:
        //   ctx:
        //     an instance of the buffersrc filter
        //
        //   frame:
        //     frame to be added. If the frame is reference counted, this function will make
        //     a new reference to it. Otherwise the frame data will be copied.
        //
        // Returns:
        //     0 on success, a negative AVERROR on error
        //
        // Remarks:
        //     This function is equivalent to av_buffersrc_add_frame_flags() without the
        //     AV_BUFFERSRC_FLAG_KEEP_REF flag.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVFrame*, int> av_buffersrc_add_frame;
        //
        // Summary:
        //     Add a frame to the buffer source.
        //
        // Parameters:
        //   ctx:
        //     an instance of the buffersrc filter
        //
        //   frame:
        //     a frame, or NULL to mark EOF
        //
        //   flags:
        //     a combination of AV_BUFFERSRC_FLAG_*
        //
        // Returns:
        //     0 on success, a negative AVERROR on error.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVFrame*, int, int> av_buffersrc_add_frame_flags;
        //
        // Summary:
        //     Close the buffer source after EOF.
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, long, uint, int> av_buffersrc_close;
    #endregion

    #region avfilter.h
        /// <summary>
        /// Must match the major number in MinimumVersion and MaximumVersion. C# has no octal
        /// literals, so 08 there is plain eight. avfilter_version packs the version as major
        /// &lt;&lt; 16 | minor &lt;&lt; 8 | micro, so 8.12.100 is 8*65536 + 12*256 + 100 = 527460.
        /// 8.255.255 is 8*65536 + 255*256 + 255 = 589823, the largest value major 8 can take. A
        /// library reporting major 9 or later falls outside the declared range, because these field
        /// signatures describe the major-8 entry points.
        /// </summary>
        public const int MajorVersion = 8;

        //
        // Summary:
        //     Return the LIBAVFILTER_VERSION_INT constant.
        public readonly delegate* unmanaged[Cdecl]<uint> avfilter_version;
        //
        // Summary:
        //     Return the libavfilter build-time configuration.
        public readonly delegate* unmanaged[Cdecl]<sbyte*> avfilter_configuration;
        //
        // Summary:
        //     Return the libavfilter license.
        public readonly delegate* unmanaged[Cdecl]<sbyte*> avfilter_license;
        //
        // Summary:
        //     Get the number of elements in an AVFilter's inputs or outputs array.
        public readonly delegate* unmanaged[Cdecl]<AVFilterPad*, int> avfilter_pad_count;
        //
        // Summary:
        //     Insert a filter in the middle of an existing link.
        //
        // Returns:
        //     zero on success
        public readonly delegate* unmanaged[Cdecl]<AVFilterLink*, AVFilterContext*, uint, uint, int> avfilter_insert_filter;
        //
        // Summary:
        //     Get the name of an AVFilterPad.
        //
        // Parameters:
        //   pads:
        //     an array of AVFilterPads
        //
        //   pad_idx:
        //     index of the pad in the array; it is the caller's responsibility to ensure the
        //     index is valid
        //
        // Returns:
        //     name of the pad_idx'th pad in pads
        public readonly delegate* unmanaged[Cdecl]<AVFilterPad*, int, sbyte*> avfilter_pad_get_name;
        //
        // Summary:
        //     Get the type of an AVFilterPad.
        //
        // Parameters:
        //   pads:
        //     an array of AVFilterPads
        //
        //   pad_idx:
        //     index of the pad in the array; it is the caller's responsibility to ensure the
        //     index is valid
        //
        // Returns:
        //     type of the pad_idx'th pad in pads
        public readonly delegate* unmanaged[Cdecl]<AVFilterPad*, int, AVMediaType> avfilter_pad_get_type;
        //
        // Summary:
        //     Link two filters together.
        //
        // Parameters:
        //   src:
        //     the source filter
        //
        //   srcpad:
        //     index of the output pad on the source filter
        //
        //   dst:
        //     the destination filter
        //
        //   dstpad:
        //     index of the input pad on the destination filter
        //
        // Returns:
        //     zero on success
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, uint, AVFilterContext*, uint, int> avfilter_link;
        //
        // Summary:
        //     Free the link in *link, and set its pointer to NULL.
        public readonly delegate* unmanaged[Cdecl]<AVFilterLink**, void> avfilter_link_free;
        //
        // Summary:
        //     Negotiate the media format, dimensions, etc of all inputs to a filter.
        //
        // Parameters:
        //   filter:
        //     the filter to negotiate the properties for its inputs
        //
        // Returns:
        //     zero on successful negotiation
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, int> avfilter_config_links;
        /// <summary>
        /// Sends cmd with arg straight to one filter instance and runs it during the call, unlike
        /// the queued form. res receives a reply of at most res_len bytes, and flags takes
        /// AVFILTER_CMD_FLAG_* values. Returns AVERROR(ENOSYS) when the filter has no handler for
        /// the command.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, sbyte*, sbyte*, sbyte*, int, int, int> avfilter_process_command;
        //
        // Summary:
        //     Iterate over all registered filters.
        //
        // Parameters:
        //   opaque:
        //     a pointer where libavfilter will store the iteration state. Must point to NULL
        //     to start the iteration.
        //
        // Returns:
        //     the next registered filter or NULL when the iteration is finished
        public readonly delegate* unmanaged[Cdecl]<void**, AVFilter*> av_filter_iterate;
        //
        // Summary:
        //     Get a filter definition matching the given name.
        //
        // Parameters:
        //   name:
        //     the filter name to find
        //
        // Returns:
        //     the filter definition, if any matching one is registered. NULL if none found.
        public readonly delegate* unmanaged[Cdecl]<sbyte*, AVFilter*> avfilter_get_by_name;
        //
        // Summary:
        //     Initialize a filter with the supplied parameters.
        //
        // Parameters:
        //   ctx:
        //     uninitialized filter context to initialize
        //
        //   args:
        //     Options to initialize the filter with. This must be a ':'-separated list of options
        //     in the 'key=value' form. May be NULL if the options have been set directly using
        //     the AVOptions API or there are no options that need to be set.
        //
        // Returns:
        //     0 on success, a negative AVERROR on failure
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, sbyte*, int> avfilter_init_str;
        //
        // Summary:
        //     Initialize a filter with the supplied dictionary of options.
        //
        // Parameters:
        //   ctx:
        //     uninitialized filter context to initialize
        //
        //   options:
        //     An AVDictionary filled with options for this filter. On return this parameter
        //     will be destroyed and replaced with a dict containing options that were not found.
        //     This dictionary must be freed by the caller. May be NULL, then this function
        //     is equivalent to avfilter_init_str() with the second parameter set to NULL.
        //
        // Returns:
        //     0 on success, a negative AVERROR on failure
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, AVDictionary**, int> avfilter_init_dict;
        //
        // Summary:
        //     Free a filter context. This will also remove the filter from its filtergraph's
        //     list of filters.
        //
        // Parameters:
        //   filter:
        //     the filter to free
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext*, void> avfilter_free;
        //
        // Summary:
        //     Return the AVClass for AVFilterContext.
        //
        // Returns:
        //     the AVClass for AVFilterContext.
        public readonly delegate* unmanaged[Cdecl]<AVClass*> avfilter_get_class;
        //
        // Summary:
        //     Allocate a filter graph.
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph*> avfilter_graph_alloc;
        //
        // Summary:
        //     Create a new filter instance in a filter graph.
        //
        // Parameters:
        //   graph:
        //     graph in which the new filter will be used
        //
        //   filter:
        //     the filter to create an instance of
        //
        //   name:
        //     Name to give to the new instance (will be copied to AVFilterContext.name). This
        //     may be used by the caller to identify different filters, libavfilter itself assigns
        //     no semantics to this parameter. May be NULL.
        //
        // Returns:
        //     the context of the newly created filter instance (note that it is also retrievable
        //     directly through AVFilterGraph.filters or with avfilter_graph_get_filter()) or
        //     NULL on failure.
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph*, AVFilter*, sbyte*, AVFilterContext*> avfilter_graph_alloc_filter;
        //
        // Summary:
        //     Get a filter instance with name name from graph.
        //
        // Returns:
        //     the pointer to the found filter instance or NULL if it cannot be found.
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, AVFilterContext*> avfilter_graph_get_filter;
        //
        // Summary:
        //     Create and add a filter instance into an existing graph. The filter instance
        //     is created from the filter filt and inited with the parameters args and opaque.
        //
        // Parameters:
        //   name:
        //     the instance name to give to the created filter instance
        //
        //   graph_ctx:
        //     the filter graph
        //
        // Returns:
        //     a negative AVERROR error code in case of failure, a non negative value otherwise
        public readonly delegate* unmanaged[Cdecl]<AVFilterContext**, AVFilter*, sbyte*, sbyte*, void*, AVFilterGraph*, int> avfilter_graph_create_filter;
        //
        // Summary:
        //     Enable or disable automatic format conversion inside the graph.
        //
        // Parameters:
        //   flags:
        //     any of the AVFILTER_AUTO_CONVERT_* constants
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph*, uint, void> avfilter_graph_set_auto_convert;
        //
        // Summary:
        //     Check validity and configure all the links and formats in the graph.
        //
        // Parameters:
        //   graphctx:
        //     the filter graph
        //
        //   log_ctx:
        //     context used for logging
        //
        // Returns:
        //     >= 0 in case of success, a negative AVERROR code otherwise
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph*, void*, int> avfilter_graph_config;
        //
        // Summary:
        //     Free a graph, destroy its links, and set *graph to NULL. If *graph is NULL, do
        //     nothing.
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph**, void> avfilter_graph_free;
        /// <summary>
        /// Allocates one empty AVFilterInOut, or returns NULL on failure. Nodes chain through next
        /// into a list that the graph parsers read and rewrite. avfilter_inout_free walks the whole
        /// list from the node it is given, so freeing a head frees every node after it. The name
        /// string in each node is freed with it, so it must come from av_strdup, not from pinned
        /// managed memory.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVFilterInOut*> avfilter_inout_alloc;
        //
        // Summary:
        //     Free the supplied list of AVFilterInOut and set *inout to NULL. If *inout is
        //     NULL, do nothing.
        public readonly delegate* unmanaged[Cdecl]<AVFilterInOut**, void> avfilter_inout_free;
        //
        // Summary:
        //     Add a graph described by a string to a graph.
        //
        // Parameters:
        //   graph:
        //     the filter graph where to link the parsed graph context
        //
        //   filters:
        //     string to be parsed
        //
        //   inputs:
        //     linked list to the inputs of the graph, may be NULL. If non-NULL, *inputs is
        //     updated to contain the list of open inputs after the parsing, should be freed
        //     with avfilter_inout_free().
        //
        //   outputs:
        //     linked list to the outputs of the graph, may be NULL. If non-NULL, *outputs
        //     is updated to contain the list of open outputs after the parsing, should be freed
        //     with avfilter_inout_free().
        //
        //   log_ctx:
        //     parent logging context
        //
        // Returns:
        //     non negative on success, a negative AVERROR code on error
        //
        // Remarks:
        //     The inputs parameter describes a set of filter graph inputs that will be provided
        //     by the caller later and the outputs parameter describes a set of filter graph
        //     outputs to be available to the caller later. The graph parameter describes a
        //     preexisting set of filters and their connections, in case the graph will be extended
        //     with a new graph section.
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, AVFilterInOut*, AVFilterInOut*, void*, int> avfilter_graph_parse;
        //
        // Summary:
        //     Add a graph described by a string to a graph.
        //
        // Parameters:
        //   graph:
        //     the filter graph where to link the parsed graph context
        //
        //   filters:
        //     string to be parsed
        //
        //   inputs:
        //     pointer to a linked list to the inputs of the graph, may be NULL. If non-NULL,
        //     *inputs is updated to contain the list of open inputs after the parsing, should
        //     be freed with avfilter_inout_free().
        //
        //   outputs:
        //     pointer to a linked list to the outputs of the graph, may be NULL. If non-NULL,
        //     *outputs is updated to contain the list of open outputs after the parsing, should
        //     be freed with avfilter_inout_free().
        //
        //   log_ctx:
        //     parent logging context
        //
        // Returns:
        //     non negative on success, a negative AVERROR code on error
        //
        // Remarks:
        //     The inputs parameter describes a set of filter graph inputs that will be provided
        //     by the caller later and the outputs parameter describes a set of filter graph
        //     outputs to be available to the caller later. The graph parameter describes a
        //     preexisting set of filters and their connections, in case the graph will be extended
        //     with a new graph section.
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, AVFilterInOut**, AVFilterInOut**, void*, int> avfilter_graph_parse_ptr;
        //
        // Summary:
        //     Add a graph described by a string to a graph.
        //
        // Parameters:
        //   graph:
        //     the filter graph where to link the parsed graph context
        //
        //   filters:
        //     string to be parsed
        //
        //   inputs:
        //     a linked list of all free (unlinked) inputs of the parsed graph will be returned
        //     here. It is to be freed by the caller using avfilter_inout_free().
        //
        //   outputs:
        //     a linked list of all free (unlinked) outputs of the parsed graph will be returned
        //     here. It is to be freed by the caller using avfilter_inout_free().
        //
        // Returns:
        //     zero on success, a negative AVERROR code on error
        //
        // Remarks:
        //     This function returns the inputs and outputs that are left unlinked after parsing
        //     the graph and the caller then deals with them.
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, AVFilterInOut**, AVFilterInOut**, int> avfilter_graph_parse2;
        //
        // Summary:
        //     Send a command to one or more filter instances.
        //
        // Parameters:
        //   graph:
        //     the filter graph
        //
        //   target:
        //     the filter(s) to which the command should be sent "all" sends to all filters
        //     otherwise it can be a filter or filter instance name which will send the command
        //     to all matching filters.
        //
        //   cmd:
        //     the command to send, for handling simplicity all commands must be alphanumeric
        //     only
        //
        //   arg:
        //     the argument for the command
        //
        //   res:
        //     a buffer with size res_size where the filter(s) can return a response.
        //
        // Returns:
        //     >=0 on success otherwise an error code. AVERROR(ENOSYS) on unsupported commands
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, sbyte*, sbyte*, sbyte*, int, int, int> avfilter_graph_send_command;
        //
        // Summary:
        //     Queue a command for one or more filter instances.
        //
        // Parameters:
        //   graph:
        //     the filter graph
        //
        //   target:
        //     the filter(s) to which the command should be sent "all" sends to all filters
        //     otherwise it can be a filter or filter instance name which will send the command
        //     to all matching filters.
        //
        //   cmd:
        //     the command to send, for handling simplicity all commands must be alphanumeric
        //     only
        //
        //   arg:
        //     the argument for the command
        //
        //   ts:
        //     time at which the command should be sent to the filter
        //
        // Remarks:
        //     As this executes commands after this function returns, no return code or output
        //     can be returned.
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, sbyte*, sbyte*, int, double, int> avfilter_graph_queue_command;
        //
        // Summary:
        //     Dump a graph into a human-readable string representation.
        //
        // Parameters:
        //   graph:
        //     the graph to dump
        //
        //   options:
        //     formatting options; currently ignored
        //
        // Returns:
        //     a string, or NULL in case of memory allocation failure; the string must be freed
        //     with av_free
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, sbyte*> avfilter_graph_dump;
        //
        // Summary:
        //     Request a frame on the oldest sink link.
        //
        // Parameters:
        //   graph:
        //     the graph in which the samples should be requested
        //
        // Returns:
        //     the return value of ff_request_frame(), or AVERROR_EOF if all links returned
        //     AVERROR_EOF
        //
        // Remarks:
        //     If the request fails with AVERROR_EOF, try with the next.
        public readonly delegate* unmanaged[Cdecl]<AVFilterGraph*, int> avfilter_graph_request_oldest;
        #endregion

    }
}
