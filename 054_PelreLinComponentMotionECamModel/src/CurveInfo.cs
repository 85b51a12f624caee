namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// One curve that a controller series offers: its Id, the full name of the algorithm class
    /// (see CurveAlgorithm), an optional defined name, and whether it is the straight-line form.
    /// </summary>
    public class CurveInfo
    {
        public CurveInfo(int id, string fullName, bool isLine)
            : this(id, fullName, string.Empty, isLine)
        {
        }

        public CurveInfo(int id, string fullName, string defineName, bool isLine)
        {
            Id = id;
            FullName = fullName;
            DefineName = defineName;
            IsLine = isLine;
        }

        public int Id { get; }

        public string FullName { get; }

        public string DefineName { get; }

        public bool IsLine { get; }
    }
}
