namespace Lorrorio.Excel
{
    /// <summary>
    /// Excel releases by name, as XLVersion maps the major version number to them; Unknown for any
    /// other number.
    /// </summary>
    public enum ExcelVersion
    {
        Unknown = 0,
        V97,
        V2000,
        XP,
        V2003,
        V2007,
        V2010,
        V2013,
        V2016
    }
}
