using Dalledor.Verify;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Dalledor.Video;

/// <summary>
///   Contains configuration data for an IP camera connection.
/// </summary>
public class IPCameraConnectionConfiguration
{
    /// <summary>
    ///   Initializes a new instance of the <see cref="IPCameraConnectionConfiguration"/>
    ///   class from the specified URI.
    /// </summary>
    /// <param name="uri">
    ///   The URI containing the connection configuration.
    /// </param>
    public static IPCameraConnectionConfiguration FromUri(Uri uri)
    {
        // Credentials are URL-decoded; an empty user info leaves both null.
        TryExtractUsernameAndPassword(uri.UserInfo, out string? username, out string? password);

        return new(
            uri.Scheme,
            uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port.ToString(CultureInfo.InvariantCulture),
            GetRelativeUri(uri),
            username,
            password);
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="IPCameraConnectionConfiguration"/> class.
    /// </summary>
    /// <param name="protocol">
    ///   A protocol used in IP camera connection.
    /// </param>
    /// <param name="hostName">
    ///   An IP camera host name.
    /// </param>
    /// <param name="relativeUrl">
    ///   An IP camera URI.
    /// </param>
    /// <param name="username">
    ///   A username for IP camera connection.
    /// </param>
    /// <param name="password">
    ///   A password for IP camera connection.
    /// </param>
    /// <param name="additionalData">
    ///   A set of additional options for IP camera connection.
    /// </param>
    /// <exception cref="ArgumentNullException">
    ///   <paramref name="protocol"/> is <see langword="null"/>.<br/>
    ///   -or-
    ///   <paramref name="hostName"/> is <see langword="null"/>.
    /// </exception>
    /// <exception cref="ArgumentException">
    ///   <paramref name="protocol"/> is <see cref="string.Empty"/>.<br/>
    ///   -or-
    ///   <paramref name="protocol"/> consists only of white-space characters.<br/>
    ///   -or-
    ///   <paramref name="hostName"/> is <see cref="string.Empty"/>.<br/>
    ///   -or-
    ///   <paramref name="hostName"/> consists only of white-space characters.
    /// </exception>
    public IPCameraConnectionConfiguration(string protocol, string hostName, string? relativeUrl, string? username, string? password, IReadOnlyDictionary<string, object?>? additionalData = null)
    {
        Argument.IsNeitherNullNorWhitespace(protocol, "protocol");
        Argument.IsNeitherNullNorWhitespace(hostName, "hostName");

        Protocol = protocol;
        HostName = hostName;
        RelativeUrl = relativeUrl;
        Username = username;
        Password = password;

        // The core fields go in first, so additionalData entries with the same keys overwrite them
        // in Data but not in the properties.
        var data = new Dictionary<string, object?>()
        {
            ["Protocol"] = Protocol,
            ["HostName"] = HostName,
            ["RelativeUrl"] = RelativeUrl,
            ["Username"] = Username,
            ["Password"] = Password,
        };

        if (additionalData is not null)
        {
            foreach (KeyValuePair<string, object?> item in additionalData)
            {
                data[item.Key] = item.Value;
            }
        }

        Data = data;
    }

    /// <summary>
    ///   Gets the protocol used by the camera.
    /// </summary>
    public string Protocol { get; }

    /// <summary>
    ///   Gets the host name of the camera.
    /// </summary>
    public string HostName { get; }

    /// <summary>
    ///   Gets the relative URL for accessing the camera.
    /// </summary>
    public string? RelativeUrl { get; }

    /// <summary>
    ///   Gets the username used for authentication.
    /// </summary>
    public string? Username { get; }

    /// <summary>
    ///   Gets the password used for authentication.
    /// </summary>
    public string? Password { get; }

    /// <summary>
    ///   Gets the additional connection data.
    /// </summary>
    public IReadOnlyDictionary<string, object?> Data { get; }

    /// <summary>
    ///   Converts the IP camera connection configuration to a URI.
    /// </summary>
    /// <param name="includeCredentials">
    ///   A value indicating whether to include credentials in the generated URI.
    /// </param>
    /// <returns>
    ///   The generated URI.
    /// </returns>
    public Uri ToUri(bool includeCredentials = false)
    {
        return new(this.ToString(includeCredentials));
    }

    /// <summary>
    ///   Возвращает строковое представление объекта <see cref="IPCameraConnectionConfiguration"/>.
    /// </summary>
    /// <param name="includeCredentials">
    ///   Значение типа <see cref="bool"/>, определяющее, требуется ли включать учетные данные в генерируемую строку.
    /// </param>
    /// <returns>
    ///   Строковое представление объекта <see cref="IPCameraConnectionConfiguration"/>.
    /// </returns>
    public string ToString(bool includeCredentials)
    {
        // Credentials are written only when a username is present; a password without a username
        // is dropped.
        if (includeCredentials && !string.IsNullOrEmpty(Username))
        {
            string username = (Username is null) ? "" : Uri.EscapeDataString(Username);
            string password = (Password is null) ? "" : Uri.EscapeDataString(Password);

            // Both parts are URL-encoded, so ":" or "@" in them cannot break the authority;
            // FromUri decodes them again.
            return $"{Protocol}://{username}:{password ?? ""}@{HostName}/{RelativeUrl ?? ""}";
        }

        // RelativeUrl is joined after "/" with no leading slash, matching GetRelativeUri, which
        // strips it.
        return $"{Protocol}://{HostName}/{RelativeUrl ?? ""}";
    }

    /// <summary>
    ///   Returns a string representation of the object.
    /// </summary>
    public override string ToString()
    {
        // The parameterless ToString includes credentials, unlike ToUri's default.
        return ToString(true);
    }

    /// <summary>
    ///   Извлекает имя пользователя и пароль из информации о пользователе.
    /// </summary>
    private static bool TryExtractUsernameAndPassword(string? userInfo, [MaybeNullWhen(false)] out string username, [MaybeNullWhen(false)] out string password)
    {
        if (string.IsNullOrWhiteSpace(userInfo))
        {
            username = null;
            password = null;

            return false;
        }

        // Extract username
        int index = userInfo.IndexOf(":");

        // The split is at the first colon, so the password may itself contain colons, e.g. "u:p:q"
        // gives "u" and "p:q".
        if (index >= 0)
        {
            username = Uri.UnescapeDataString(userInfo.Substring(0, index));
            password = Uri.UnescapeDataString(userInfo.Substring(index + 1));
        }
        else
        {
            username = Uri.UnescapeDataString(userInfo);
            password = null;
        }

        return true;
    }

    /// <summary>
    ///   Получает относительный URI из ссылки.
    /// </summary>
    private static string? GetRelativeUri(Uri uri)
    {
        var relativeUrl = uri.PathAndQuery;
        // The leading slash is stripped so ToString can add it back without doubling it; "/" alone
        // becomes an empty string.
        if (!string.IsNullOrWhiteSpace(relativeUrl) && relativeUrl.StartsWith("/"))
        {
            relativeUrl = relativeUrl.Substring(startIndex: 1);
        }

        return relativeUrl;
    }
}
