/*
 * Intersects the segment pt1-pt2 with a plane and writes the hit point into intpt only when it
 * lies on the segment.
 */
using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel;

namespace DorsaRex
{
  class IntersectLinePlane
  {

    public static bool LinePlaneIntersection(Point3d pt1, Point3d pt2, Plane p, ref Point3d intpt)
    {
      Vector3d q=new Vector3d(pt2-pt1);
      Vector3d pq0 = new Vector3d(pt1);
      Vector3d n=p.Normal;
      n.Unitize();
      double comp=(Vector3d)p.Origin*n;
      // t is the fraction along the segment where n·(pt1+q·t) equals n·origin; for example, t=0.5
      // is the midpoint.
      double t=(comp-n*pq0)/(n*q);
	    if (t>=0 && t<=1) // Is it inside of the segment ?
	    { 
		    intpt.X=pt1.X+(q*t).X;
		    intpt.Y=pt1.Y+(q*t).Y; 
		    intpt.Z=pt1.Z+(q*t).Z; 
		    return true; // Point on the Plane
	    } 
	    else return false; // No intersection
    }
  }
}
