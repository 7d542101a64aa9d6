/*
 * Lists file extensions, without their dot, as members whose Description attribute holds the
 * matching MIME type. Extensions are looked up by member name and the type is read from the
 * attribute, so jpeg and jpg, and tif and tiff, share a type.
 */
using System.ComponentModel;

namespace Rendara.Utils
{
  public enum MimeTypesEnum
  {
    [Description("application/octet-stream")]
    bin,
    [Description("image/bmp")]
    bmp,
    [Description("application/msword")]
    doc,
    [Description("image/gif")]
    gif,
    [Description("text/html")]
    html,
    [Description("image/jpeg")]
    jpeg,
    [Description("image/jpeg")]
    jpg,
    [Description("application/pdf")]
    pdf,
    [Description("image/png")]
    png,
    [Description("application/vnd.ms-powerpoint")]
    ppt,
    [Description("image/tiff")]
    tif,
    [Description("image/tiff")]
    tiff,
    [Description("text/plain")]
    txt,
    [Description("application/vnd.ms-excel")]
    xls,
    [Description("application/xml")]
    xml,
    [Description("application/zip")]
    zip
  }
}
