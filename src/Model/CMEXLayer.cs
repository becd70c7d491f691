/*
 * Holds the single name of a layer attached to an exam.
 */
namespace GARVEDOR.Model
{
    public class CMEXLayer
    {
        public string lname { get; set; }
    }
}
