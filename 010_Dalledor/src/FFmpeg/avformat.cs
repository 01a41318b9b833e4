using System;
using static FFmpeg.macro;

#pragma warning disable format

namespace FFmpeg
{
    /// <summary>
    /// libavformat native bindings
    /// </summary>
    [Native.LibraryImports]
    [Native.VersionFunction("avformat_version", typeof(FFmpegVersion), typeof(VersionChecker))]
    [Native.MinimumVersion(59, 06, 100)]
    [Native.MaximumVersion(59, 255, 255)]
    internal sealed unsafe partial class avformat : IDisposable
    {
        /// <summary>
        /// Every field in this class is a native entry point called with the C calling convention,
        /// so each type list must mirror the C prototype exactly. C int is 32-bit, int64_t is long
        /// and size_t is nuint, and the last type is the return value. One wrong width shifts every
        /// argument after it. This entry returns the build-time configuration as a static
        /// NUL-terminated string owned by the library; it is never freed.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<sbyte*> avformat_configuration;

    #region avio.h
        //
        // Summary:
        //     Return the name of the protocol that will handle the passed URL
        //
        // Returns:
        //     Name of the protocol or NULL
        public readonly delegate* unmanaged[Cdecl]<sbyte*, sbyte*> avio_find_protocol_name;
        //
        // Summary:
        //     Return AVIO_FLAG_* access flags corresponding to the access permissions of the
        //     resource in url, or a negative value corresponding to an AVERROR code in case
        //     of failure.
        //
        // Parameters:
        //   url:
        //     resource to access
        //
        //   flags:
        //     access flags
        //
        // Returns:
        //     >=0 in case of success, a negative value corresponding to an AVERROR code in case
        //     of failure
        public readonly delegate* unmanaged[Cdecl]<sbyte*, int, int> avio_check;
        //
        // Summary:
        //     Open directory for reading.
        //
        // Parameters:
        //   s:
        //     Used to return the pointer to the created directory context. In case of failure
        //     the pointed to value is set to NULL.
        //
        //   url:
        //     resource to access
        //
        //   options:
        //     A dictionary filled with protocol-private options. On return this parameter
        //     will be destroyed and replaced with a dictionary containing options that were
        //     not found. May be NULL.
        //
        // Returns:
        //     >= 0 in case of success, a negative value corresponding to an AVERROR code in
        //     case of failure
        public readonly delegate* unmanaged[Cdecl]<AVIODirContext**, sbyte*, AVDictionary**, int> avio_open_dir;
        //
        // Summary:
        //     Get next directory entry.
        //
        // Returns:
        //     >=0 on success or negative on error. End of list is not considered an error.
        public readonly delegate* unmanaged[Cdecl]<AVIODirContext*, AVIODirEntry**, int> avio_read_dir;
        //
        // Summary:
        //     Close directory.
        //
        // Returns:
        //     >=0 on success or negative on error.
        public readonly delegate* unmanaged[Cdecl]<AVIODirContext**, int> avio_close_dir;
        //
        // Summary:
        //     Free entry allocated by avio_read_dir().
        public readonly delegate* unmanaged[Cdecl]<AVIODirEntry**, void> avio_free_directory_entry;
        //
        // Summary:
        //     Allocate and initialize an AVIOContext for buffered I/O.
        //
        // Parameters:
        //   buffer:
        //     Memory block for input/output operations via AVIOContext. The buffer must be
        //     allocated with av_malloc() and friends. It may be freed and replaced with a
        //     new buffer by libavformat. AVIOContext.buffer holds the buffer currently in
        //     use, which must be later freed with av_free().
        //
        //   buffer_size:
        //     The buffer size is very important for performance. For protocols with fixed
        //     blocksize it should be set to this blocksize. For others a typical size is
        //     a cache page, e.g. 4kb.
        //
        //   write_flag:
        //     Set to 1 if the buffer should be writable, 0 otherwise.
        //
        //   opaque:
        //     An opaque pointer to user-specific data.
        //
        //   read_packet:
        //     A function for refilling the buffer, may be NULL. For stream protocols, must
        //     never return 0 but rather a proper AVERROR code.
        //
        //   write_packet:
        //     A function for writing the buffer contents, may be NULL. The function may not
        //     change the input buffers content.
        //
        //   seek:
        //     A function for seeking to specified byte position, may be NULL.
        //
        // Returns:
        //     Allocated AVIOContext or NULL on failure.
        public readonly delegate* unmanaged[Cdecl]<byte*, int, int, void*, void*, void*, void*, AVIOContext*> avio_alloc_context;
        //
        // Summary:
        //     Free the supplied IO context and everything associated with it.
        //
        // Parameters:
        //   s:
        //     Double pointer to the IO context. This function will write NULL into s.
        public readonly delegate* unmanaged[Cdecl]<AVIOContext**, void> avio_context_free;
        /// <summary>
        /// Writes only the low 8 bits of the int, so 0x1FF is stored as 0xFF. Writes are buffered;
        /// call avio_flush when the bytes must reach the output now.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, int, void> avio_w8;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, byte*, int, void> avio_write;
        /// <summary>
        /// The l writers emit the least significant byte first and the b writers emit the most
        /// significant first. Only the named width is written: avio_wl24 with 0x11223344 emits 44
        /// 33 22, avio_wb24 emits 22 33 44, and the top byte is dropped.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, ulong, void> avio_wl64;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, ulong, void> avio_wb64;
        /// <summary>
        /// avio_wl32 with 0x11223344 emits 44 33 22 11, and avio_wb32 emits 11 22 33 44.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, uint, void> avio_wl32;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, uint, void> avio_wb32;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, uint, void> avio_wl24;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, uint, void> avio_wb24;
        /// <summary>
        /// The 16-bit writers take a uint but keep only its low 16 bits, so 0x12345 through
        /// avio_wb16 emits 23 45.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, uint, void> avio_wl16;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, uint, void> avio_wb16;
        /// <summary>
        /// Writes the string together with its NUL terminator and returns the byte count written,
        /// so "ab" counts 3. A NULL string writes only the terminator.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, sbyte*, int> avio_put_str;
        /// <summary>
        /// Converts UTF-8 input to UTF-16 in the named byte order and writes a two-byte terminator.
        /// The return value is the number of bytes written, so "ab" gives 6. Invalid UTF-8 makes it
        /// return a negative AVERROR.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, sbyte*, int> avio_put_str16le;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, sbyte*, int> avio_put_str16be;
        /// <summary>
        /// time is in AV_TIME_BASE units, or AV_NOPTS_VALUE when unknown. The type tells a
        /// data-type-aware write callback what the following bytes are. Zero-length ranges of a
        /// type are left out of the output.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, long, AVIODataMarkerType, void> avio_write_marker;
        /// <summary>
        /// whence takes SEEK_SET, SEEK_CUR or SEEK_END, and passing AVSEEK_SIZE returns the total
        /// size without moving. The result is the new absolute position or a negative AVERROR, so
        /// check the sign before using it as an offset.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, long, int, long> avio_seek;
        /// <summary>
        /// Returns the total size in bytes, or a negative AVERROR when the size is unknown, such as
        /// on a stream without a seek callback.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, long> avio_size;
        /// <summary>
        /// Nonzero only after a read has reached end of file or failed. It does not look ahead, so
        /// test it after a read, not before one.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, int> avio_feof;
        /// <summary>
        /// Pushes bytes still held in the context buffer to the write callback.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, void> avio_flush;
        /// <summary>
        /// Keeps reading until size bytes arrive or the input ends. It returns the count read, or a
        /// negative AVERROR; when nothing could be read at end of file it returns AVERROR_EOF, not
        /// 0.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, byte*, int, int> avio_read;
        /// <summary>
        /// May return fewer bytes than asked even before end of file, because it stops after one
        /// underlying read. Loop when a full block is needed. It tries to read at least one byte.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, byte*, int, int> avio_read_partial;
        /// <summary>
        /// Returns the next byte as 0 to 255, and returns 0 once the input is exhausted. A real
        /// zero byte and end of file therefore look the same, so check avio_feof after reading. The
        /// multi-byte readers below are built from these single-byte reads, so a short read fills
        /// the missing bytes with zero.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, int> avio_r8;
        /// <summary>
        /// The l readers take the first byte as least significant and the b readers take it as most
        /// significant. Bytes 01 02 read as 0x0201 with avio_rl16 and as 0x0102 with avio_rb16.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, uint> avio_rl16;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, uint> avio_rl24;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, uint> avio_rl32;
        /// <summary>
        /// Returns ulong, so a value with the top bit set stays positive; cast to long only where
        /// the field is signed.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, ulong> avio_rl64;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, uint> avio_rb16;
        /// <summary>
        /// The 24-bit readers fill only the low three bytes of the uint. Bytes 01 02 03 give
        /// 0x010203 through avio_rb24 and 0x030201 through avio_rl24.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, uint> avio_rb24;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, uint> avio_rb32;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, ulong> avio_rb64;
        /// <summary>
        /// Stops at a NUL, after maxlen stream bytes, or at end of input. It always NUL-terminates
        /// buf and truncates to buflen - 1 bytes. The return value counts stream bytes consumed,
        /// which can exceed what fit in buf, so use it to advance a position, not as the string
        /// length.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, int, sbyte*, int, int> avio_get_str;
        /// <summary>
        /// Follows the same rules, but the input is UTF-16 in the named byte order and buf receives
        /// UTF-8. The bytes consumed and the bytes stored can therefore differ even without
        /// truncation.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, int, sbyte*, int, int> avio_get_str16le;
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, int, sbyte*, int, int> avio_get_str16be;
        //
        // Summary:
        //     Create and initialize a AVIOContext for accessing the resource indicated by url.
        //
        // Parameters:
        //   s:
        //     Used to return the pointer to the created AVIOContext. In case of failure the
        //     pointed to value is set to NULL.
        //
        //   url:
        //     resource to access
        //
        //   flags:
        //     flags which control how the resource indicated by url is to be opened
        //
        // Returns:
        //     >= 0 in case of success, a negative value corresponding to an AVERROR code in
        //     case of failure
        public readonly delegate* unmanaged[Cdecl]<AVIOContext**, sbyte*, int, int> avio_open;
        //
        // Summary:
        //     Create and initialize a AVIOContext for accessing the resource indicated by url.
        //
        // Parameters:
        //   s:
        //     Used to return the pointer to the created AVIOContext. In case of failure the
        //     pointed to value is set to NULL.
        //
        //   url:
        //     resource to access
        //
        //   flags:
        //     flags which control how the resource indicated by url is to be opened
        //
        //   int_cb:
        //     an interrupt callback to be used at the protocols level
        //
        //   options:
        //     A dictionary filled with protocol-private options. On return this parameter
        //     will be destroyed and replaced with a dict containing options that were not
        //     found. May be NULL.
        //
        // Returns:
        //     >=0 in case of success, a negative value corresponding to an AVERROR code in
        //     case of failure
        public readonly delegate* unmanaged[Cdecl]<AVIOContext**, sbyte*, int, AVIOInterruptCB*, AVDictionary**, int> avio_open2;
        //
        // Summary:
        //     Close the resource accessed by the AVIOContext s and free it.
        //
        // Returns:
        //     0 on success, an AVERROR < 0 on error.
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, int> avio_close;
        //
        // Summary:
        //     Close the resource accessed by the AVIOContext *s, free it and set the pointer
        //     pointing to it to NULL.
        //
        // Returns:
        //     0 on success, an AVERROR < 0 on error.
        public readonly delegate* unmanaged[Cdecl]<AVIOContext**, int> avio_closep;
        //
        // Summary:
        //     Open a write only memory stream.
        //
        // Parameters:
        //   s:
        //     new IO context
        //
        // Returns:
        //     zero if no error.
        public readonly delegate* unmanaged[Cdecl]<AVIOContext**, int> avio_open_dyn_buf;
        //
        // Summary:
        //     Return the written size and a pointer to the buffer.
        //
        // Returns:
        //     the length of the byte buffer
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, byte**, int> avio_get_dyn_buf;
        //
        // Summary:
        //     Return the written size and a pointer to the buffer. The buffer must be freed
        //     with av_free(). Padding of AV_INPUT_BUFFER_PADDING_SIZE is added to the buffer.
        //
        // Parameters:
        //   s:
        //     IO context
        //
        //   pbuffer:
        //     pointer to a byte buffer
        //
        // Returns:
        //     the length of the byte buffer
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, byte**, int> avio_close_dyn_buf;
        //
        // Summary:
        //     Iterate through names of available protocols.
        //
        // Parameters:
        //   opaque:
        //     A private pointer representing current protocol. It must be a pointer to NULL
        //     on first iteration and will be updated by successive calls to avio_enum_protocols.
        //
        //   output:
        //     If set to 1, iterate over output protocols, otherwise over input protocols.
        //
        // Returns:
        //     A static string containing the name of current protocol or NULL
        public readonly delegate* unmanaged[Cdecl]<void**, int, sbyte*> avio_enum_protocols;
        /// <summary>
        /// pause is 1 to pause and 0 to resume. Only network streaming protocols act on it; others
        /// return a negative AVERROR.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, int, int> avio_pause;
        /// <summary>
        /// With stream_index -1, timestamp is in AV_TIME_BASE units from the start of the
        /// presentation; otherwise it is relative to that stream. Returns AVERROR(ENOSYS) when the
        /// protocol cannot seek by time.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, int, long, int, long> avio_seek_time;
        //
        // Summary:
        //     Read contents of h into print buffer, up to max_size bytes, or up to EOF.
        //
        // Returns:
        //     0 for success (max_size bytes read or EOF reached), negative error code otherwise
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, AVBPrint*, nuint, int> avio_read_to_bprint;
        //
        // Summary:
        //     Accept and allocate a client context on a server context.
        //
        // Parameters:
        //   s:
        //     the server context
        //
        //   c:
        //     the client context, must be unallocated
        //
        // Returns:
        //     >= 0 on success or a negative value corresponding to an AVERROR on failure.
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, AVIOContext**, int> avio_accept;
        //
        // Summary:
        //     Perform one step of the protocol handshake to accept a new client. This function
        //     must be called on a client returned by avio_accept() before using it as a read/write
        //     context. It is separate from avio_accept() because it may block. A step of the
        //     handshake is defined by places where the application may decide to change the
        //     proceedings. For example, on a protocol with a request header and a reply header,
        //     each one can constitute a step because the application may use the parameters
        //     from the request to change parameters in the reply; or each individual chunk
        //     of the request can constitute a step. If the handshake is already finished,
        //     avio_handshake() does nothing and returns 0 immediately.
        //
        // Parameters:
        //   c:
        //     the client context to perform the handshake on
        //
        // Returns:
        //     0 on a complete and successful handshake > 0 if the handshake progressed, but
        //     is not complete < 0 for an AVERROR code
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, int> avio_handshake;
        #endregion

    #region avformat.h
        /// <summary>
        /// Must match the major number in MinimumVersion and MaximumVersion. C# has no octal
        /// literals, so 06 there is plain six. avformat_version packs the version as major &lt;&lt;
        /// 16 | minor &lt;&lt; 8 | micro, so 59.6.100 is 59*65536 + 6*256 + 100 = 3868260. Minor
        /// and micro each fit in one byte, so 59.255.255 (3932159) is the top of major 59. A build
        /// with another major falls outside the range these signatures describe.
        /// </summary>
        public const int MajorVersion = 59;

        //
        // Summary:
        //     Allocate and read the payload of a packet and initialize its fields with default
        //     values.
        //
        // Returns:
        //     >0 (read size) if OK, AVERROR_xxx otherwise.
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, AVPacket*, int, int> av_get_packet;
        //
        // Summary:
        //     Read data and append it to the current content of the AVPacket. If pkt->size
        //     is 0 this is identical to av_get_packet. Note that this uses av_grow_packet and
        //     thus involves a realloc, which is not optimal.
        //
        // Returns:
        //     >0 (read size) if OK, AVERROR_xxx otherwise.
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, AVPacket*, int, int> av_append_packet;
        //
        // Summary:
        //     Returns the codec parser or NULL if not available.
        public readonly delegate* unmanaged[Cdecl]<AVStream*, AVCodecParserContext*> av_stream_get_parser;
        //
        // Summary:
        //     Returns the pts of the last muxed packet + its duration.
        public readonly delegate* unmanaged[Cdecl]<AVStream*, long> av_stream_get_end_pts;
        //
        // Summary:
        //     Add a new side data to a stream.
        //
        // Returns:
        //     >= 0 on success, a negative AVERROR otherwise
        public readonly delegate* unmanaged[Cdecl]<AVStream*, AVPacketSideDataType, byte*, nuint, int> av_stream_add_side_data;
        //
        // Summary:
        //     Allocate new side data for a stream.
        //
        // Parameters:
        //   type:
        //     desired side information type
        //
        //   size:
        //     side information size
        //
        // Returns:
        //     pointer to fresh allocated data or NULL otherwise
        public readonly delegate* unmanaged[Cdecl]<AVStream*, AVPacketSideDataType, nuint, byte*> av_stream_new_side_data;
        //
        // Summary:
        //     Inject global side data.
        //
        // Parameters:
        //   s:
        //     media file handle
        //
        // Remarks:
        //     The global side data is always written at the beginning of the file in muxing
        //     context, and is repeated on a per packet basis in demuxing context.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, void> av_format_inject_global_side_data;
        /// <summary>
        /// Returns the side data of the given type, or NULL when the stream has none, and size
        /// receives its length in bytes. nuint follows size_t, so it is 4 bytes in a 32-bit process
        /// and 8 in a 64-bit one. The data stays owned by the stream.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVStream*, AVPacketSideDataType, nuint*, byte*> av_stream_get_side_data;
        //
        // Summary:
        //     Return the LIBAVFORMAT_VERSION_INT constant.
        public readonly delegate* unmanaged[Cdecl]<uint> avformat_version;
        //
        // Summary:
        //     Return the libavformat license.
        public readonly delegate* unmanaged[Cdecl]<sbyte*> avformat_license;
        //
        // Summary:
        //     Do global initialization of network libraries. This is optional, and not recommended
        //     anymore.
        //
        // Remarks:
        //     This function will initialize any network libraries that may need to be initialized,
        //     depending on what libavformat was configured to use. Currently, the initialization
        //     is only required for TLS in GnuTLS and mbedTLS, and crypto in os2 configuration
        //     (these use __libc_send/*msgsnd/recv/*msgrcv functions which block SIGALRM in
        //     the os2 platform, breaking time.h functions)..
        public readonly delegate* unmanaged[Cdecl]<int> avformat_network_init;
        //
        // Summary:
        //     Undo the initialization done by avformat_network_init. Call it only once for
        //     each time you called avformat_network_init.
        public readonly delegate* unmanaged[Cdecl]<int> avformat_network_deinit;
        //
        // Summary:
        //     Iterate over potential AVOutputFormats.
        //
        // Parameters:
        //   opaque:
        //     a pointer where libavformat will store the iteration state. Must point to NULL
        //     to start the iteration.
        //
        // Returns:
        //     the next registered AVOutputFormat or NULL when the iteration is finished
        public readonly delegate* unmanaged[Cdecl]<void**, AVOutputFormat*> av_muxer_iterate;
        //
        // Summary:
        //     Iterate over potential AVInputFormats.
        //
        // Parameters:
        //   opaque:
        //     a pointer where libavformat will store the iteration state. Must point to NULL
        //     to start the iteration.
        //
        // Returns:
        //     the next registered input format or NULL when the iteration is finished
        public readonly delegate* unmanaged[Cdecl]<void**, AVInputFormat*> av_demuxer_iterate;
        //
        // Summary:
        //     Allocate an AVFormatContext.
        //
        // Returns:
        //     An AVFormatContext filled with default values or NULL on failure.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*> avformat_alloc_context;
        //
        // Summary:
        //     Free an AVFormatContext and all its streams.
        //
        // Parameters:
        //   s:
        //     context to free
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, void> avformat_free_context;
        //
        // Summary:
        //     Get the AVClass for AVFormatContext. It can be used in combination with AV_OPT_SEARCH_FAKE_OBJ
        //     for examining options.
        public readonly delegate* unmanaged[Cdecl]<AVClass*> avformat_get_class;
        //
        // Summary:
        //     Add a new stream to a media file.
        //
        // Parameters:
        //   s:
        //     media file handle
        //
        //   c:
        //     unused, does nothing
        //
        // Returns:
        //     newly created stream or NULL on error.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, AVCodec*, AVStream*> avformat_new_stream;
        /// <summary>
        /// Returns a program with the given id attached to s, or NULL on allocation failure. The
        /// program belongs to s and is freed with the context.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, int, AVProgram*> av_new_program;
        //
        // Summary:
        //     Allocate an AVFormatContext for an output format. avformat_free_context() can
        //     be used to free the context and everything allocated by the framework within
        //     it.
        //
        // Parameters:
        //   ctx:
        //     pointer to the AVFormatContext
        //
        //   oformat:
        //     format to use for allocating the context, if NULL format_name and filename are
        //     used instead
        //
        //   format_name:
        //     the name of output format to use for allocating the context, if NULL filename
        //     is used instead
        //
        //   filename:
        //     the name of the filename to use for allocating the context, may be NULL
        //
        // Returns:
        //     >= 0 in case of success, a negative AVERROR code in case of failure
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext**, AVOutputFormat*, sbyte*, sbyte*, int> avformat_alloc_output_context2;
        /// <summary>
        /// Looks up a demuxer by its NUL-terminated short name and returns NULL when none matches.
        /// The result points to static library data and is never freed.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<sbyte*, AVInputFormat*> av_find_input_format;
        //
        // Summary:
        //     Guess the file format.
        //
        // Parameters:
        //   pd:
        //     data to be probed
        //
        //   is_opened:
        //     Whether the file is already opened; determines whether demuxers with or without
        //     AVFMT_NOFILE are probed.
        public readonly delegate* unmanaged[Cdecl]<AVProbeData*, int, AVInputFormat*> av_probe_input_format;
        //
        // Summary:
        //     Guess the file format.
        //
        // Parameters:
        //   pd:
        //     data to be probed
        //
        //   is_opened:
        //     Whether the file is already opened; determines whether demuxers with or without
        //     AVFMT_NOFILE are probed.
        //
        //   score_max:
        //     A probe score larger that this is required to accept a detection, the variable
        //     is set to the actual detection score afterwards. If the score is <= AVPROBE_SCORE_MAX
        //     / 4 it is recommended to retry with a larger probe buffer.
        public readonly delegate* unmanaged[Cdecl]<AVProbeData*, int, int*, AVInputFormat*> av_probe_input_format2;
        //
        // Summary:
        //     Guess the file format.
        //
        // Parameters:
        //   pd:
        //     data to be probed
        //
        //   is_opened:
        //     Whether the file is already opened; determines whether demuxers with or without
        //     AVFMT_NOFILE are probed.
        //
        //   score_max:
        //     A probe score larger that this is required to accept a detection, the variable
        //     is set to the actual detection score afterwards. If the score is <= AVPROBE_SCORE_MAX
        //     / 4 it is recommended to retry with a larger probe buffer.
        public readonly delegate* unmanaged[Cdecl]<AVProbeData*, int, int*, AVInputFormat*> av_probe_input_format3;
        //
        // Summary:
        //     Probe a bytestream to determine the input format. Each time a probe returns with
        //     a score that is too low, the probe buffer size is increased and another attempt
        //     is made. When the maximum probe size is reached, the input format with the highest
        //     score is returned.
        //
        // Parameters:
        //   pb:
        //     the bytestream to probe
        //
        //   fmt:
        //     the input format is put here
        //
        //   url:
        //     the url of the stream
        //
        //   logctx:
        //     the log context
        //
        //   offset:
        //     the offset within the bytestream to probe from
        //
        //   max_probe_size:
        //     the maximum probe buffer size (zero for default)
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, AVInputFormat**, sbyte*, void*, uint, uint, int> av_probe_input_buffer2;
        //
        // Summary:
        //     Like av_probe_input_buffer2() but returns 0 on success.
        public readonly delegate* unmanaged[Cdecl]<AVIOContext*, AVInputFormat**, sbyte*, void*, uint, uint, int> av_probe_input_buffer;
        //
        // Summary:
        //     Open an input stream and read the header. The codecs are not opened. The stream
        //     must be closed with avformat_close_input().
        //
        // Parameters:
        //   ps:
        //     Pointer to user-supplied AVFormatContext (allocated by avformat_alloc_context).
        //     May be a pointer to NULL, in which case an AVFormatContext is allocated by this
        //     function and written into ps. Note that a user-supplied AVFormatContext will
        //     be freed on failure.
        //
        //   url:
        //     URL of the stream to open.
        //
        //   fmt:
        //     If non-NULL, this parameter forces a specific input format. Otherwise the format
        //     is autodetected.
        //
        //   options:
        //     A dictionary filled with AVFormatContext and demuxer-private options. On return
        //     this parameter will be destroyed and replaced with a dict containing options
        //     that were not found. May be NULL.
        //
        // Returns:
        //     0 on success, a negative AVERROR on failure.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext**, sbyte*, AVInputFormat*, AVDictionary**, int> avformat_open_input;
        //
        // Summary:
        //     Read packets of a media file to get stream information. This is useful for file
        //     formats with no headers such as MPEG. This function also computes the real framerate
        //     in case of MPEG-2 repeat frame mode. The logical file position is not changed
        //     by this function; examined packets may be buffered for later processing.
        //
        // Parameters:
        //   ic:
        //     media file handle
        //
        //   options:
        //     If non-NULL, an array of dictionaries, where i-th member contains options for
        //     codec corresponding to i-th stream. On return each dictionary will be filled
        //     with options that were not found.
        //
        // Returns:
        //     Stream information (>=0) on success or AVERROR_xxx otherwise.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, AVDictionary**, int> avformat_find_stream_info;
        //
        // Summary:
        //     Find the programs which belong to a given stream.
        //
        // Parameters:
        //   ic:
        //     media file handle
        //
        //   last:
        //     the last found program, the search will start after this program, or from the
        //     beginning if it is NULL
        //
        //   s:
        //     stream index
        //
        // Returns:
        //     the next program which belongs to s, NULL if no program is found or the last program
        //     is not among the programs of ic.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, AVProgram*, int, AVProgram*> av_find_program_from_stream;
        /// <summary>
        /// Adds stream index idx to the program whose id is progid. It returns void, so the caller
        /// cannot learn whether the index was added; read the program's stream list if that
        /// matters.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, int, uint, void> av_program_add_stream_index;
        //
        // Summary:
        //     Find the "best" stream in the file. The best stream is determined according to
        //     various heuristics as the most likely to be what the user expects. If the decoder
        //     parameter is non-NULL, av_find_best_stream will find the default decoder for
        //     the stream's codec; streams for which no decoder can be found are ignored.
        //
        // Returns:
        //     non-negative stream number in case of success, AVERROR_STREAM_NOT_FOUND if no
        //     stream with the requested type could be found, AVERROR_DECODER_NOT_FOUND if streams
        //     were found but no decoder
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, AVMediaType, int, int, AVCodec**, int, int> av_find_best_stream;
        //
        // Summary:
        //     Return the next frame of a stream. This function returns what is stored in the
        //     file, and does not validate that what is there are valid frames for the decoder.
        //     It will split what is stored in the file into frames and return one for each
        //     call. It will not omit invalid data between valid frames so as to give the decoder
        //     the maximum information possible for decoding.
        //
        // Parameters:
        //   s:
        //     media file handle
        //
        //   pkt:
        //     The packet is allocated if it was not set to NULL in which case you do not have
        //     to use av_packet_unref()
        //
        // Returns:
        //     0 if OK, < 0 on error or end of file. On error or end of file, pkt will be blank.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, AVPacket*, int> av_read_frame;
        //
        // Summary:
        //     Seek to the keyframe at timestamp 'timestamp' in 'stream_index'.
        //
        // Returns:
        //     >= 0 on success
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, int, long, int, int> av_seek_frame;
        //
        // Summary:
        //     Seek to the keyframe at timestamp. 'timestamp' in 'stream_index'.
        //
        // Parameters:
        //   s:
        //     media file handle
        //
        //   stream_index:
        //     If stream_index is (-1), a default stream is selected, and timestamp is automatically
        //     converted from AV_TIME_BASE units to the stream specific time_base.
        //
        //   min_ts:
        //     smallest acceptable timestamp
        //
        //   ts:
        //     target timestamp
        //
        //   max_ts:
        //     largest acceptable timestamp
        //
        //   flags:
        //     flags
        //
        // Returns:
        //     >=0 on success, error code otherwise
        //
        // Remarks:
        //     NOTE: This is part of the new seek API which is still under construction. Thus
        //     do not use this yet. It may change at any time. Do not expect higher-level
        //     demuxers to have correct timestamps in any way. They should be added eventually
        //     to all demuxers.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, int, long, long, long, int, int> avformat_seek_file;
        //
        // Summary:
        //     Discard all internally buffered data.
        //
        // Returns:
        //     >=0 on success, error code otherwise
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, int> avformat_flush;
        //
        // Summary:
        //     Start playing a network-based stream (e.g. RTSP stream) at the current position.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, int> av_read_play;
        //
        // Summary:
        //     Pause a network-based stream (e.g. RTSP stream).
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, int> av_read_pause;
        //
        // Summary:
        //     Close an opened input AVFormatContext. Free it and all its contents and set *s
        //     to NULL.
        //
        // Remarks:
        //     Close a media file (but not its codecs).
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext**, void> avformat_close_input;
        //
        // Summary:
        //     Write the stream header to an output media file.
        //
        // Parameters:
        //   s:
        //     media file handle
        //
        //   options:
        //     An AVDictionary filled with AVFormatContext and muxer-private options. On return
        //     this parameter will be destroyed and replaced with a dict containing options
        //     that were not found. May be NULL.
        //
        // Returns:
        //     AVSTREAM_INIT_IN_WRITE_HEADER on success, AVSTREAM_INIT_IN_INIT_OUTPUT on success
        //     if the codec had not been aready open, negative AVERROR on failure.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, AVDictionary**, int> avformat_write_header;
        //
        // Summary:
        //     Allocate the stream private data and initialize the codec, but do not write the
        //     header. May optionally be used before avformat_write_header to initialize stream
        //     parameters before actually writing the header. If using this function, do not
        //     pass the same options to avformat_write_header.
        //
        // Parameters:
        //   s:
        //     media file handle
        //
        //   options:
        //     An AVDictionary filled with AVFormatContext and muxer-private options. On return
        //     this parameter will be destroyed and replaced with a dict containing options
        //     that were not found. May be NULL.
        //
        // Returns:
        //     AVSTREAM_INIT_IN_WRITE_HEADER on success if the codec requires avformat_write_header
        //     to fully initialize, AVSTREAM_INIT_IN_INIT_OUTPUT on success if the codec has
        //     been fully initialized, negative AVERROR on failure.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, AVDictionary**, int> avformat_init_output;
        //
        // Summary:
        //     Write a packet to an output media file.
        //
        // Parameters:
        //   s:
        //     media file handle
        //
        //   pkt:
        //     The packet, which contains the stream_index, buf/buf_size, dts/pts, ... This
        //     can be NULL (at any time, not just at the end), to flush the interleaving queues.
        //
        // Returns:
        //     < 0 on error.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, AVPacket*, int> av_write_frame;
        //
        // Summary:
        //     Write a packet to an output media file ensuring correct interleaving.
        //
        // Parameters:
        //   s:
        //     media file handle
        //
        //   pkt:
        //     The packet, which contains the stream_index, buf/buf_size, dts/pts, ... This
        //     can be NULL (at any time, not just at the end), to flush the interleaving queues.
        //
        // Returns:
        //     0 on success, a negative AVERROR on error.
        //
        // Remarks:
        //     See: interleaved vs. non-interleaved
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, AVPacket*, int> av_interleaved_write_frame;
        //
        // Summary:
        //     Write a uncoded frame to an output media file.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, int, AVFrame*, int> av_write_uncoded_frame;
        //
        // Summary:
        //     Write a uncoded frame to an output media file.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, int, AVFrame*, int> av_interleaved_write_uncoded_frame;
        //
        // Summary:
        //     Test whether a muxer supports uncoded frame.
        //
        // Parameters:
        //   s:
        //     media file handle
        //
        //   stream_index:
        //     stream index
        //
        // Returns:
        //     >=0 if an uncoded frame can be written to that stream, AVERROR(EINVAL) if not.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, int, int> av_write_uncoded_frame_query;
        //
        // Summary:
        //     Write the stream trailer to an output media file and free the file private data.
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, int> av_write_trailer;
        /// <summary>
        /// Any of short_name, filename and mime_type may be NULL. Returns the best matching muxer
        /// or NULL; the result is static library data and is never freed.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<sbyte*, sbyte*, sbyte*, AVOutputFormat*> av_guess_format;
        /// <summary>
        /// Returns the default codec ID of fmt for the given media type, or AV_CODEC_ID_NONE when
        /// the format has no default for that type.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<AVOutputFormat*, sbyte*, sbyte*, sbyte*, AVMediaType, AVCodecID> av_guess_codec;
        //
        // Summary:
        //     Get timing information for the data currently output.
        //
        // Parameters:
        //   s:
        //     media file handle
        //
        //   stream_index:
        //     stream index
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, int, long*, long*, int> av_get_output_timestamp;
        //
        // Summary:
        //     Guess the sample aspect ratio of a frame, based on both the stream and the frame
        //     aspect ratio.
        //
        // Returns:
        //     guessed sample aspect ratio
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, AVStream*, AVFrame*, AVRational> av_guess_sample_aspect_ratio;
        //
        // Summary:
        //     Guess the frame rate, based on both the container and codec information.
        //
        // Returns:
        //     the guessed (valid) frame rate, 0/1 if no idea
        public readonly delegate* unmanaged[Cdecl]<AVFormatContext*, AVStream*, AVFrame*, AVRational> av_guess_frame_rate;
        //
        // Summary:
        //     Test if the given container can store a codec.
        //
        // Returns:
        //     1 if codec with ID codec_id can be stored in the format, 0 if it cannot, a
        //     negative number if this information is not available.
        public readonly delegate* unmanaged[Cdecl]<AVOutputFormat*, AVCodecID, int, int> avformat_query_codec;
        #endregion
    }
}
