using Rhino;
using Rhino.Geometry;


namespace DorsaRex
{
  public static class IntersectLine
  {
    //page 218 Rhino primer 3rd edition
    public static bool Intersect(Point3d pt1, Point3d pt2, Point3d pt3, Point3d pt4, ref Point3d intPt)
    {
      Vector3d p=new Vector3d(pt3-pt1); //Vector pt1-pt3
      Vector3d v=new Vector3d(pt4-pt3); //Vector pt3-pt4
      Vector3d ab=new Vector3d(pt2-pt1); //Vector pt1-pt2
      // s is the parameter along pt1-pt2 where the lines meet; parallel segments give a zero cross
      // product and divide by zero.
      double s = Vector3d.CrossProduct(p,v) * Vector3d.CrossProduct(ab,v) / norm2(Vector3d.CrossProduct(ab, v));
      intPt.X = pt1.X + (ab*s).X;
      intPt.Y = pt1.Y + (ab*s).Y;
      intPt.Z = pt1.Z + (ab*s).Z;
      // Strict bounds reject crossings exactly at pt1 or pt2, though intPt is already written.
      if(s>0 && s<1)
      {
        return true;
      }
      else
      {
        return false; //no intersection on the segments
      }
    }
    /// <summary>
    /// Squared length, so no square root is taken.
    /// </summary>
    private static double norm2(Vector3d v)
    {
      return v.X*v.X+v.Y*v.Y+v.Z*v.Z;
    }
  }

}
