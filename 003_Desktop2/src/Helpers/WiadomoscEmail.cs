/*
 * Plain data carriers for EmailService: a message with recipient, subject, body, an HTML flag and
 * its attachments; an attachment as bytes with a MIME type; and one ready-made SMTP server entry.
 */
using System.Collections.Generic;

namespace Desktop2.Helpers;

public class ZalacznikEmail
{
    public string? Nazwa { get; set; }
    public byte[]? Dane { get; set; }
    /// <summary>
    /// Used when the caller gives no type; WyslijSmtpAsync parses this string as the attachment's
    /// content type.
    /// </summary>
    public string TypMime { get; set; } = "application/octet-stream";
}
public class WiadomoscEmail
{
    public string? Odbiorca { get; set; }
    public string? Temat { get; set; }
    public string? Tresc { get; set; }
    /// <summary>
    /// True by default, so bodies are treated as HTML unless the caller clears this flag.
    /// </summary>
    public bool Html { get; set; } = true;
    /// <summary>
    /// Read-only and created with the message, so callers add to it and EmailService iterates it
    /// without a null check.
    /// </summary>
    public List<ZalacznikEmail> Zalaczniki { get; } = new();
}
public class PresetSmtp
{
    public string? Klucz { get; set; }
    public string? Nazwa { get; set; }
    public string? Serwer { get; set; }
    public int Port { get; set; }
    public SzyfrowanieSmtp Szyfrowanie { get; set; }
    public override string ToString() => Nazwa!;
}
