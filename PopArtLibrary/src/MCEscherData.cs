/*
 * Holds the editable outline of one tiling type: two point paths p1 and p2, two eye positions and
 * an eye size, all public and changed in place. ClearPoints fills them with plain straight edges
 * on a tile 100 units wide. ResetPoints loads detailed outlines drawn in each type's own units and
 * scales them to the same 100-unit width. Open and Save move the values to and from a token list
 * through FilterIO, and Open returns an advanced index so the caller can keep reading the next
 * record.
 */
using RenleZa;
using System;
using System.Drawing;
using System.Globalization;

namespace PopArtLibrary {
   /// <summary>
   /// The paths start out null, and Open only refills arrays that already exist, so ClearPoints or
   /// ResetPoints has to run before Open can load point lists.
   /// </summary>
   public class MCEscherData {
      public EscherType type;
      /// <summary>
      /// In every preset, p1's last point equals p2's first point, so the two paths join into one
      /// continuous edge. StrongMen uses p1 alone and leaves p2 null.
      /// </summary>
      public PointF[] p1;
      public PointF[] p2;
      public PointF eye1, eye2;
      public float eyeSize;

      public MCEscherData(EscherType type) {
         this.type = type;
      }
      /// <summary>
      /// The presets are straight edges already 100 units wide, so no scaling step is needed here.
      /// Branches that set no eye2 leave its previous value in place, and a type with no branch
      /// changes nothing.
      /// </summary>
      public void ClearPoints() {
         float w = 100;
         if (type == EscherType.EightGroup) {
            p1 = new[] { new PointF(0, w), new PointF(0, 0) };
            p2 = new[] { new PointF(0, 0), new PointF(w, 0) };
            eye1 = new PointF(25, 25); eye2 = new PointF(75, 25); eyeSize = 15;
         } else if (type == EscherType.Pegasus) {
            p1 = new[] { new PointF(0, w), new PointF(0, 0) };
            p2 = new[] { new PointF(0, 0), new PointF(w, 0) };
            eye1 = new PointF(25, 25); eyeSize = 8;
         } else if (type == EscherType.Horsemen) {
            p1 = new[] { new PointF(0, 65), new PointF(w, 0) };
            p2 = new[] { new PointF(w, 0), new PointF(w, 65) };
            eye1 = new PointF(30, 60); eye2 = new PointF(90, 20); eyeSize = 5;
         } else if (type == EscherType.Swans) {
            p1 = new[] { new PointF(0, w / 2), new PointF(w, 0) };
            p2 = new[] { new PointF(w, 0), new PointF(w, w / 2) };
            eye1 = new PointF(90, 15); eyeSize = 7;
         } else if (type == EscherType.StrongMen) {
            p1 = new[] { new PointF(0, w), new PointF(w, 0) };
            p2 = null;
            eye1 = new PointF(90, 25); eye2 = new PointF(110, 25); eyeSize = 10;
         } else if (type == EscherType.FlyingFish) {
            // FlyingFish and Birds outline an equilateral triangle. p1 runs along the base from
            // (0,0) to (100,0), and p2 climbs to the apex at (50, √3·50 ≈ 86.6).
            p1 = new[] { new PointF(0, 0), new PointF(w, 0) };
            p2 = new[] { new PointF(w, 0), new PointF(w / 2, (float)(Math.Sqrt(3) * w / 2)) };
            eye1 = new PointF(35, 15); eye2 = new PointF(65, 15); eyeSize = 18;
         } else if (type == EscherType.Birds) {
            p1 = new[] { new PointF(0, 0), new PointF(w, 0) };
            p2 = new[] { new PointF(w, 0), new PointF(w / 2, (float)(Math.Sqrt(3) * w / 2)) };
            eye1 = new PointF(50, 15); eyeSize = 10;
         }
      }

      /// <summary>
      /// Each branch sets w to the width of its outline in its own drawing units. The shared code
      /// at the end divides every point, both eyes and eyeSize by w/100, so all types come out 100
      /// units wide like ClearPoints.
      /// </summary>
      public void ResetPoints() {
         float w = 100;
         if (type == EscherType.EightGroup) {
            w = 96;
            p1 = new[] { new PointF(0, w),
               new PointF(-18, 94), new PointF(-11, 79), new PointF(-9, 65), new PointF(30, 65),
               new PointF(-5, 36), new PointF(0, 15), new PointF(9, 30), new PointF(19, 40), new PointF(30, 44), new PointF(30, 38),
               new PointF(39, 22), new PointF(36, 19), new PointF(25, 25), new PointF(0,0) };
            p2 = new[] { new PointF(0, 0),
               new PointF(25, -25), new PointF(58,-6), new PointF(69,3),
               new PointF(75,11), new PointF(78,17), new PointF(80,28),
               new PointF(88,20), new PointF(92,14), new PointF(95,7), new PointF(w, 0) };
            eye1 = new PointF(26, -10); eye2 = new PointF(26, 10); eyeSize = 15;
         } else if (type == EscherType.Pegasus) {
            w = 87;
            p1 = new[] { new PointF(0, w),
               new PointF(-10, 77), new PointF(-5, 58), new PointF(15, 49),
               new PointF(10, 42), new PointF(1, 38), new PointF(-5, 38), new PointF(-6, 40), new PointF(2, 46), new PointF(-6, 52),
               new PointF(-15, 41), new PointF(-8, 30), new PointF(6, 30), new PointF(6, 25), new PointF(10, 16), new PointF(26, -3), new PointF(11, -3),
               new PointF(0,0) };
            p2 = new[] { new PointF(0, 0),
               new PointF(5, -8),
               new PointF(-1, -12), new PointF(2, -22), new PointF(9, -22),
               new PointF(24, -28), new PointF(28, -32),
               new PointF(30, -27), new PointF(38, -25), new PointF(53, -25), new PointF(53, -15), new PointF(59, -8), new PointF(59, -3),
               new PointF(42, 13), new PointF(38, 21), new PointF(38, 26), new PointF(54, 30), new PointF(54, 19), new PointF(w,0) };
            eye1 = new PointF(22, -20); eyeSize = 6;
         } else if (type == EscherType.Horsemen) {
            w = 220;
            // The points are written with Y as low as -37. Adding sh afterwards moves the whole
            // outline so that the joint at (193,-37) lands on Y = 0.
            float sh = 37;  // shift down for internal beginnings.
            p1 = new[] { new PointF(0, 100),
               new PointF(-1, 89), new PointF(-7, 79), new PointF(-9, 37), new PointF(8, 27), new PointF(15, 20),
               new PointF(45, 20), new PointF(74, 30), new PointF(100, 61), new PointF(103, 88), new PointF(112, 100),
               new PointF(139, 100),
               new PointF(121, 75), new PointF(116, 66), new PointF(112, 48), new PointF(124, 31), new PointF(134, 31),
               new PointF(137, 34), new PointF(137, 41), new PointF(124, 52), new PointF(126, 58), new PointF(141, 73),
               new PointF(151, 57), new PointF(151, 33), new PointF(156, 28), new PointF(156, 16), new PointF(152, 12),
               new PointF(129, 12), new PointF(134, 4), new PointF(138, -21), new PointF(142, -40),
               new PointF(145, -46), new PointF(154, -55),
               new PointF(162, -59), new PointF(170, -59), new PointF(173, -46), new PointF(173, -35),
               new PointF(183, -sh), new PointF(193, -sh) };
            p2 = new[] { new PointF(193, -sh),
               new PointF(178, -24), new PointF(171, -7),
               new PointF(178, 10), new PointF(193, 23),
               new PointF(186, 32), new PointF(191, 42), new PointF(191, 52), new PointF(178, 78), new PointF(178, 85),
               new PointF(188, 100), new PointF(w, 100) };
            // The shift must happen before scaling. For example, the start point (0,100) becomes
            // (0,137), and scaling by 100/220 then gives about (0, 62.3).
            for (int c = 0; c < p1.Length; c++)
               p1[c].Y += sh;
            for (int i = 0; i < p2.Length; i++)
               p2[i].Y += sh;
            // The eyes are not in the arrays that get shifted, so sh is added to their Y values
            // directly.
            eye1 = new PointF(4, 56 + sh); eye2 = new PointF(148, -16 + sh); eyeSize = 10;
         } else if (type == EscherType.Swans) {
            w = 395;
            p1 = new[] { new PointF(0, 200),
               new PointF(34, 166), new PointF(104, 129), new PointF(158, 126), new PointF(193, 208),
               new PointF(248, 192), new PointF(335, 186), new PointF(230, 78),
               new PointF(303, 8),
               new PointF(352, 0) };
            p2 = new[] { new PointF(352, 0),
               new PointF(374, 28), new PointF(430, 60),
               new PointF(390, 66), new PointF(290, 66),
               new PointF(272, 80), new PointF(w - 15, 170), new PointF(w, 200) };
            eye1 = new PointF(330, 30); eyeSize = 28;
         } else if (type == EscherType.StrongMen) {	//	w	55
            w = 55;
            p1 = new[] {
               new PointF(0,w),
               new PointF(-11,23), new PointF(11,14), new PointF(3,27), new PointF(8,41),
               new PointF(29,32), new PointF(39,32), new PointF(45,38), new PointF(47,38), new PointF(47,25), new PointF(45,23), new PointF(31,23), new PointF(36,18), new PointF(38.5f,14), 
               new PointF(42,5),
               new PointF(w, 0) };
            p2 = null;
            eye1 = new PointF(50, 13); eye2 = new PointF(60, 13); eyeSize = 6;
         } else if (type == EscherType.FlyingFish) {	//	w	190
            w = 190;
            p1 = new[] {
               new PointF(0, 0),
               new PointF(35,-17), new PointF(57,-23), new PointF(78,-25),
               new PointF(78,1.3f),
               new PointF(82,16.5f), new PointF(99,36.7f), new PointF(119.1f,20.3f), new PointF(128,1.3f),
               new PointF(129,-27),
               new PointF(150.7f,-22.8f), new PointF(171, -14),
               new PointF(w, 0) };
            // The last point is computed from w, so after scaling p2 ends at the same apex (50,
            // 86.6) that ClearPoints uses: 95·100/190 = 50.
            p2 = new[] {
               new PointF(w, 0),
               new PointF(147, 26), new PointF(119,65),
               new PointF(159,103), new PointF(150,122), new PointF(134,139), new PointF(95,164.5f),
               new PointF(w / 2, (float)(Math.Sqrt(3) * w / 2)) };
            eye1 = new PointF(46, 79); eye2 = new PointF(57, 97); eyeSize = 18;
         } else if (type == EscherType.Birds) {    //	w	140
            w = 140;
            p1 = new[] {
               new PointF(0, 0),
               new PointF(20,-11), new PointF(36,-17), new PointF(58,-19), new PointF(61,4),
               new PointF(67,17), new PointF(74,25), new PointF(84,19), new PointF(92,11), new PointF(98,-3),
               new PointF(98,-19), new PointF(108,-18), new PointF(131,-9), new PointF(w, 0) };
            p2 = new[] {
               new PointF(w, 0),
               new PointF(126, 3), new PointF(115,10), new PointF(105,20), new PointF(90,48),
               new PointF(120,74), new PointF(113,91), new PointF(105,103), new PointF(94,113), new PointF(83,118),
               new PointF(w / 2, (float)(Math.Sqrt(3) * w / 2)) };
            eye1 = new PointF(117, -6); eyeSize = 10;
         }

         // scale to a width of 100
         float scale = 100 / w;
         // For example, Swans has w = 395, so scale is about 0.253 and its joint at (352,0)
         // becomes about (89.1, 0). The null check is needed because StrongMen has no p2.
         if (p1 != null) for (int i = 0; i < p1.Length; i++) p1[i] = new PointF(p1[i].X * scale, p1[i].Y * scale);
         if (p2 != null) for (int i = 0; i < p2.Length; i++) p2[i] = new PointF(p2[i].X * scale, p2[i].Y * scale);
         eye1 = new PointF(eye1.X * scale, eye1.Y * scale);
         eye2 = new PointF(eye2.X * scale, eye2.Y * scale);
         // The eye size shrinks by the same factor so eyes stay in proportion, e.g. the Swans size
         // 28 becomes about 7.09.
         eyeSize *= scale;
      }

      /// <summary>
      /// Reads one record from the token list that filterIO.Split returns, starting at index. The
      /// field order is p1, p2, eye1, eye2, eyeSize, matching Save. Every token read advances x,
      /// and the returned x is where the caller's next record starts.
      /// </summary>
      public int Open(FilterIO filterIO, string file, int index) {
         int x = index;
         var line = filterIO.Split(file);
         // An empty list, or an index past the end, returns index unchanged, so the caller can see
         // that nothing was consumed.
         if (line.Length == 0 || x > line.Length - 1) return x;
         try {
            // The count is always read. The points are read into a new array only when the path
            // already exists, so a null path such as StrongMen's p2 stays null.
            int p1Cnt = int.Parse(line[x++]);

            if (p1 != null) {
               p1 = new PointF[p1Cnt];
               for (int i = 0; i < p1Cnt; i++)
                  p1[i] = filterIO.StringToPointF(line[x++]);
            }
            int p2Cnt = int.Parse(line[x++]);
            if (p2 != null) {
               p2 = new PointF[p2Cnt];
               for (int i = 0; i < p2Cnt; i++)
                  p2[i] = filterIO.StringToPointF(line[x++]);
            }
            eye1 = filterIO.StringToPointF(line[x++]);
            eye2 = filterIO.StringToPointF(line[x++]);
            // The invariant culture makes the number parse with '.' as the decimal mark whatever
            // the machine's locale is.
            eyeSize = float.Parse(line[x++], NumberFormatInfo.InvariantInfo);
            return x;
         } catch (Exception e) { MyMsgBox.ErrorBoxDev(e); };
         return line.Length;
      }

      /// <summary>
      /// Writes the fields in the order Open reads them, each with FilterIO's separator in front.
      /// The result therefore starts with a separator and can be appended directly after other
      /// data.
      /// </summary>
      public string Save(FilterIO filterIO) {
         try {
            string line = "";
            line += filterIO.SEPERATOR + filterIO.SavePointFArray(p1, 2);
            line += filterIO.SEPERATOR + filterIO.SavePointFArray(p2, 2);
            line += filterIO.SEPERATOR + filterIO.SavePointF(eye1, 2);
            line += filterIO.SEPERATOR + filterIO.SavePointF(eye2, 2);
            line += filterIO.SEPERATOR + filterIO.SaveFloat1(eyeSize, 2);
            return line;
         } catch (Exception e) { MyMsgBox.ErrorBoxDev(e); };
         // On any exception the error is shown and an empty string is returned, so the record adds
         // nothing to the saved output.
         return "";
      }
   }
}
