/// <summary>
/// Base for a downloadable resource that carries a version, name, expected MD5 and size. Subclasses
/// decide whether the local copy is outdated (IsNew), fetch it from a CDN base (Download) and
/// unpack it (Extract). status moves from INIT to DOWNLOADED or DOWN_FAILED and then to EXTRACTED.
/// downloaded tracks bytes received so far.
/// </summary>
public abstract class DynamicRes
{
    protected string ver;
    protected string name;
    protected string md5;
    protected double size;
    protected double downloaded;
    protected int downTaskId;
    protected int status;

    public string Name
    {
        get { return name; }
    }

    public double Size
    {
        get { return size; }
    }

    public double Downloaded
    {
        get { return downloaded; }
    }

    public int Status
    {
        get { return status; }
    }

    public static int STATUS_INIT = 0;
    public static int STATUS_DOWNLOADED = 1;
    public static int STATUS_EXTRACTED = 2;
    public static int STATUS_DOWN_FAILED = 10;

    public abstract bool IsNew();
    public abstract void Download(string cdnBase);
    public abstract void Extract();

    public DynamicRes(string ver, string name, string md5, double size)
    {
        this.ver = ver;
        this.name = name;
        this.md5 = md5;
        this.size = size;
    }
}
