namespace TeachMe.Application
{
    /// <summary>
    /// Decides whether a word found by an importer is taken.
    /// </summary>
    public delegate bool ImportWordDelegate(ImportContext context, string word);
}
