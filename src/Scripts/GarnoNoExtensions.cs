/*
 * Static extension helpers used across the game: position setters for Transform, vector and line
 * geometry, random picks and shuffles over collections, number formatting (ordinals, abbreviated
 * magnitudes, time spans), color edits for UI graphics, sprite renderers and mesh vertex colors, a
 * center-pivot rect overlap test, camera visibility, a 2D explosion push and a collider rebuild
 * from sprite physics shapes. The methods are mostly independent. Some overloads convert their
 * arguments and delegate, such as the Ray, Vector2, Color32 and uint forms. The random helpers
 * build on GetRandom, and Distribute joins its pieces with AddRange.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GarnoNo.RubyFlow;
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo
{
    public static class RubyExtensionMethods
    {
        #region TRANSFORM EXT

        /// <summary>
        /// Sets the transform position's x component only.
        /// </summary>
        public static void SetX(this Transform transform, float x)
        {
            // Transform.position returns a Vector3 struct copy, so the component is changed on the
            // copy and the whole vector is assigned back. Assigning transform.position.x directly
            // does not compile. SetY, SetZ, SetXY and SetXZ use the same read-modify-write steps.
            var vector = transform.position;
            vector.x = x;
            transform.position = vector;
        }

        /// <summary>
        /// Sets the transform position's y component only.
        /// </summary>
        public static void SetY(this Transform transform, float y)
        {
            var vector = transform.position;
            vector.y = y;
            transform.position = vector;
        }

        /// <summary>
        /// Sets the transform position's z component only.
        /// </summary>
        public static void SetZ(this Transform transform, float z)
        {
            var vector = transform.position;
            vector.z = z;
            transform.position = vector;
        }

        /// <summary>
        /// Sets the transform position's x and y components only.
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="xy"></param>
        public static void SetXY(this Transform transform, Vector2 xy) { transform.SetXY(xy.x, xy.y); }

        /// <summary>
        /// Sets the transform position's x and y components only.
        /// </summary>
        public static void SetXY(this Transform transform, float x, float y)
        {
            var pos = transform.position;
            pos.x = x; pos.y = y;
            transform.position = pos;
        }

        /// <summary>
        /// Sets the transform position's x and z components only.
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="xz"></param>
        public static void SetXZ(this Transform transform, Vector2 xz) { transform.SetXZ(xz.x, xz.y); }

        /// <summary>
        /// Sets the transform position's x and z components only.
        /// </summary>
        public static void SetXZ(this Transform transform, float x, float z)
        {
            var pos = transform.position;
            pos.x = x; pos.z = z;
            transform.position = pos;
        }

        /// <summary>
        /// Global pose of the transform.
        /// </summary>
        public static Pose Pose(this Transform transform) { return new Pose(transform.position, transform.rotation); }

        /// <summary>
        /// Local pose of the transform.
        /// </summary>
        public static Pose LocalPose(this Transform transform) { return new Pose(transform.localPosition, transform.localRotation); }

        #endregion

        #region VECTOR2 & 3 EXT

        /// <summary>
        /// x,y components of the vector3
        /// </summary>
        public static Vector2 xy(this Vector3 v) { return new Vector2(v.x, v.y); }

        /// <summary>
        /// x,z components of the vector3
        /// </summary>
        public static Vector2 xz(this Vector3 v) { return new Vector2(v.x, v.z); }

        /// <summary>
        /// Vector3 from the vector2's x,y components with z set to zero
        /// </summary>
        public static Vector3 xy0(this Vector2 v) { return new Vector3(v.x, v.y, 0); }

        /// <summary>
        /// Returns v2's angle minus v1's angle, both as given by Helper.DirectionToDegree. No
        /// wrapping is applied to the difference here.
        /// </summary>
        public static float AngleTo(this Vector2 v1, Vector2 v2)
        {
            var angle = Helper.DirectionToDegree(v1);
            return Helper.DirectionToDegree(v2) - angle;
        }

        /// <summary>
        /// Direct distance between a point and a line
        /// </summary>
        public static float DistanceToLine(this Vector3 v, Vector3 origin, Vector3 direction)
        {
            // The cross product's magnitude is the length of direction times the perpendicular
            // distance, so the result is a true distance only for a unit-length direction; for
            // example, direction (0,2,0) doubles it. The Ray overload passes ray.direction, which
            // Unity's Ray keeps normalized.
            return Vector3.Cross(direction, v - origin).magnitude;
        }

        /// <summary>
        /// Direct distance between a point and a line
        /// </summary>
        public static float DistanceToLine(this Vector3 v, Ray ray) { return DistanceToLine(v, ray.origin, ray.direction); }

        /// <summary>
        /// Nearest point on line to a point in space
        /// </summary>
        public static Vector3 NearestPointOnLine(this Vector3 v, Vector3 origin, Vector3 direction)
        {
            // direction is a struct parameter, so normalizing it changes only the local copy. The
            // point is made relative to origin and projected onto the unit direction, giving d as
            // the signed distance along the line. For example, origin (0,0,0), direction (2,0,0)
            // and v (3,4,0) give d = 3 and the point (3,0,0).
            direction.Normalize();
            v -= origin;
            float d = Vector3.Dot(v, direction);
            return origin + direction * d;
        }

        /// <summary>
        /// Nearest point on line to a point in space
        /// </summary>
        public static Vector3 NearestPointOnLine(this Vector3 v, Ray ray) { return NearestPointOnLine(v, ray.origin, ray.direction); }

        /// <summary>
        /// Right rotation by degrees
        /// </summary>
        public static Vector2 Rotate(this Vector2 v, float degrees) { return ((Vector3)(Matrix4x4.Rotate(Quaternion.Euler(0, 0, degrees)) * xy0(v))).xy(); }

        #endregion

        #region LIST, ARRAY EXT METHODs

        /// <summary>
        /// Draws up to trials random elements with GetRandom and stops at the first one not
        /// contained in selectedList. If every draw is already selected, the last draw is still
        /// returned. An empty list returns default(T). Count and Contains enumerate the sequences
        /// on each call.
        /// </summary>
        public static T GetRandomDistinct<T>(this IEnumerable<T> list, IEnumerable<T> selectedList, int trials = 50)
        {
            T rnd = default(T);
            if (list.Count() == 0)
                return rnd;
            for (int i = 0; i < trials; i++)
            {
                rnd = list.GetRandom();
                if (!selectedList.Contains(rnd))
                    break;
            }
            return rnd;
        }

        /// <summary>
        /// Passes a null predicate, so the first random pick is accepted as is.
        /// </summary>
        public static T GetRandom<T>(this IEnumerable<T> list)
        {
            return list.GetRandom(null);
        }

        /// <summary>
        /// Empty input or trials equal to zero returns default(T), which for reference types looks
        /// the same as a null element. Each rejected pick recurses with trials one lower, so with
        /// the default of 10 at most ten picks are tested. Count and ElementAt walk non-indexed
        /// sequences from the start on every call.
        /// </summary>
        public static T GetRandom<T>(this IEnumerable<T> list, Func<T, bool> predicate, int trials = 10)
        {
            T rnd = default(T);
            if (list.Count() < 1 || trials == 0)
                return rnd;
            // The int overload of UnityEngine.Random.Range excludes its maximum, so index lies in
            // 0..Count-1.
            int index = UnityEngine.Random.Range(0, list.Count());
            rnd = list.ElementAt(index);
            if (predicate != null)
            {
                if (predicate(rnd) == false)
                    return list.GetRandom(predicate, --trials);
            }
            return rnd;
        }

        /// <summary>
        /// Fisher–Yates shuffle done in place. Walking n down from the last index, each slot is
        /// swapped with a random slot at or below it. Because the int Range maximum is exclusive, n
        /// + 1 lets an element stay where it is. Lists of zero or one element are left unchanged.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = UnityEngine.Random.Range(0, n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Uses the same retry scheme as GetRandom with a predicate, but returns the position. -1
        /// means the sequence was empty or all trials (default 50) were used up. A null predicate
        /// accepts the first pick.
        /// </summary>
        public static int GetRandomIndex<T>(this IEnumerable<T> list, Func<T, bool> predicate, int trials = 50)
        {
            if (list.Count() < 1 || trials == 0)
                return -1;
            int index = UnityEngine.Random.Range(0, list.Count());
            T rnd = list.ElementAt(index);
            if (predicate != null)
            {
                if (predicate(rnd) == false)
                    return list.GetRandomIndex(predicate, --trials);
            }
            return index;
        }

        #endregion

        #region MATH & NUMBER EXT

        /// <summary>
        /// Ordinal text of the number, e.g. 1st, 2nd, 3rd, 11th
        /// </summary>
        public static string GetOrderText(this int index)
        {
            string str = string.Empty;
            // Last two digits from 11 to 19 always take "th", so 11, 12, 13 and 112 end in "th".
            // Otherwise the last digit picks the suffix: 21 gives "21st" and 102 gives "102nd". C#
            // remainders of negative numbers are negative, so negative input falls to the default
            // branch and -1 becomes "-1th".
            int mod = index % 100;
            if (mod > 10 && mod < 20)
            {
                str = string.Format("{0}th", index);
            }
            else
            {
                switch (mod % 10)
                {
                    case 1:
                        str = string.Format("{0}st", index);
                        break;
                    case 2:
                        str = string.Format("{0}nd", index);
                        break;
                    case 3:
                        str = string.Format("{0}rd", index);
                        break;
                    default:
                        str = string.Format("{0}th", index);
                        break;
                }
            }
            return str;
        }

        public static string AbbrivateNum(this float num)
        {
            // Floors to an int and uses the int overload, so fractions are dropped: 999.9 shows as
            // "999".
            return AbbrivateNum(Mathf.FloorToInt(num));
        }

        public static string AbbrivateNum(this int num)
        {
            // Values under 1000, including negatives, come back as plain digits. exp counts whole
            // groups of a thousand, and the character at exp-1 in the suffix string marks it. For
            // example, 1500 gives exp 1, mantissa 1.50 and "1.50k".
            if (num < 1000)
                return "" + num;
            int exp = (int)(Mathf.Log(num) / Mathf.Log(1000));
            return string.Format("{0:0.00}{1}", num / Mathf.Pow(1000, exp), "kmbtqQZM".ElementAt(exp - 1));
        }

        public static string AbbrivateNum(this ulong num)
        {
            // The two-decimal mantissa is cut to four characters and a trailing point is trimmed,
            // keeping about three significant digits. For example, 1500 gives "1.50k", 15000 gives
            // "15.0k", and 150000 gives "150." and then "150k".
            if (num < 1000)
                return "" + num;
            int exp = (int)(Math.Log(num) / Math.Log(1000));
            string str = string.Format("{0:0.00}", num / Math.Pow(1000, exp));
            str = str.Substring(0, 4).Trim('.');
            return string.Format("{0}{1}", str, "kmbtqQZMARTWPYX".ElementAt(exp - 1));
        }

        public static string AbbrivateNum(this double num)
        {
            // Below 1000 the value is formatted with N0, which rounds to a whole number and uses
            // the current culture's group separator. Larger values get the same four-character
            // mantissa trimming as the ulong overload. From about 1e48 upward, exp - 1 passes the
            // end of the suffix string and ElementAt throws.
            if (num < 1000)
                return num.ToString("N0");
            int exp = (int)(Math.Log(num) / Math.Log(1000));
            string str = string.Format("{0:0.00}", num / Math.Pow(1000, exp));
            str = str.Substring(0, 4).Trim('.');
            return string.Format("{0}{1}", str, "kmbtqQZMARTWPYX".ElementAt(exp - 1));
        }

        /// <summary>
        /// A distribution for randomizing an integer number into pieces.
        /// For example, for a 100 gold, you can get 90, 2, 8 
        /// </summary>
        /// <param name="val"></param>
        /// <param name="distAmount">How many pieces</param>
        /// <returns></returns>
        public static int[] Distribute(this int val, int distAmount)
        {
            // Each call takes one piece near the even share and recurses on the rest with one
            // piece fewer, until one piece takes the remainder, so the pieces add up to val. A
            // piece is round plus or minus round/2. For example, 100 into 3 gives round 33 and
            // third 16, so the first piece lies in 17..49 and the rest is split in two. A val
            // below distAmount is first raised to distAmount, so the pieces can then add up to
            // more than the input.
            if (distAmount <= 1)
                return new int[] { val };
            if (val < distAmount)
                val = distAmount;
            int[] list = new int[1];
            int round = val / distAmount;
            int third = round / 2;
            int rnd = round + UnityEngine.Random.Range(-third, third + 1);
            list[0] = rnd;
            val -= rnd;
            return list.AddRange(Distribute(val, --distAmount));
        }

        /// <summary>
        /// Adds array b to array
        /// </summary>
        /// <returns></returns>
        public static int[] AddRange(this int[] a, int[] b)
        {
            // Builds a new array with a's items followed by b's; neither input array is changed.
            int[] c = new int[a.Length + b.Length];
            System.Array.Copy(a, c, a.Length);
            System.Array.ConstrainedCopy(b, 0, c, a.Length, b.Length);
            return c;
        }

        /// <summary>
        /// Bounds are exclusive unless inclusive is true: 5.Between(1, 5) is false and 5.Between(1,
        /// 5, true) is true.
        /// </summary>
        public static bool Between(this int x, int min, int max, bool inclusive = false)
        {
            if (inclusive)
                return x <= max && x >= min;
            return x < max && x > min;
        }

        public static bool Between(this float x, float min, float max, bool inclusive = false)
        {
            if (inclusive)
                return x <= max && x >= min;
            return x < max && x > min;
        }

        #endregion

        #region IMAGE & GRAPHIC & SPRITERENDERER EXT

        /// <summary>
        /// Sets the alpha of the Graphic
        /// </summary>
        public static void SetAlpha(this Graphic graphic, float a)
        {
            var temp = graphic.color;
            temp.a = a;
            graphic.color = temp;
        }

        /// <summary>
        /// Sets the color value
        /// </summary>
        public static void SetColorV(this Graphic graphic, float v)
        {
            // Converts the color into ColorHSV, replaces only v and assigns the result back as a
            // Color. This relies on ColorHSV's conversions in both directions, as do SetColorS and
            // the SpriteRenderer overloads.
            graphic.color = new ColorHSV(graphic.color) { v = v };
        }

        /// <summary>
        /// Sets the color saturation
        /// </summary>
        public static void SetColorS(this Graphic graphic, float s)
        {
            graphic.color = new ColorHSV(graphic.color) { s = s };
        }

        /// <summary>
        /// Sets the alpha of the SpriteRenderer
        /// </summary>
        public static void SetAlpha(this SpriteRenderer sr, float a)
        {
            var temp = sr.color;
            temp.a = a;
            sr.color = temp;
        }

        /// <summary>
        /// Sets the color value
        /// </summary>
        public static void SetColorV(this SpriteRenderer sr, float v)
        {
            sr.color = new ColorHSV(sr.color) { v = v };
        }

        /// <summary>
        /// Sets the color saturation
        /// </summary>
        public static void SetColorS(this SpriteRenderer sr, float s)
        {
            sr.color = new ColorHSV(sr.color) { s = s };
        }

        #endregion

        #region CUSTOM RECT EXT BASED ON CENTER PIVOT

        /// <summary>
        /// Gets whether this rect is collided with another area
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        public static bool CollidesWith(this Rect r1, Rect r2)
        {
            // Treats x and y as the rect's center, unlike Unity's Rect, which treats them as a
            // corner, so half extents are subtracted and added on each axis. Edges that only touch
            // count as a collision, because the tests use >= and <=. Pairs with rects built by
            // SimpleRect.
            float hWidth1 = r1.width / 2f;
            float hWidth2 = r2.width / 2f;
            float hHeight1 = r1.height / 2f;
            float hHeight2 = r2.height / 2f;
            float x1R = r1.x - hWidth1;
            float x2R = r2.x - hWidth2;
            float x1L = r1.x + hWidth1;
            float x2L = r2.x + hWidth2;
            float yU1 = r1.y + hHeight1;
            float yU2 = r2.y + hHeight2;
            float yD1 = r1.y - hHeight1;
            float yD2 = r2.y - hHeight2;
            bool horizontal = x1L >= x2R && x1R <= x2L;
            bool vertical = yU1 >= yD2 && yD1 <= yU2;
            return horizontal && vertical;
        }

        public static Rect SimpleRect(this RectTransform t)
        {
            // x and y come from the world position of the pivot, while width and height come from
            // rect, which is in the RectTransform's local units. The two match only when the world
            // scale is 1.
            return new Rect()
            {
                x = t.position.x,
                y = t.position.y,
                width = t.rect.width,
                height = t.rect.height
            };
        }

        #endregion

        #region CAMERA & RENDER EXT

        /// <summary>
        /// Gets whether that transform is visible from the camera
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="camera"></param>
        /// <returns></returns>
        public static bool IsVisibleToCamera(this Transform transform, Camera camera)
        {
            // Unity's bool conversion also treats destroyed objects as missing. Only the pivot
            // point is tested: z > 0 keeps points in front of the camera, and the strict 0..1
            // bounds exclude points lying exactly on the viewport edge.
            if (!transform || !camera)
                return false;
            var screenPoint = camera.WorldToViewportPoint(transform.position);
            return screenPoint.z > 0 && screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1;
        }

        /// <summary>
        /// Changes mesh color. Warning: Renders unbatchable. Avoid using it in Update.
        /// </summary>
        /// <param name="meshFilter"></param>
        /// <param name="color"></param>
        public static void ChangeMeshColor(this MeshFilter meshFilter, Color color)
        {
            // Reading MeshFilter.mesh gives this filter its own mesh instance, which is why it no
            // longer batches with shared meshes. If the mesh has no vertex colors, a new array
            // sized to the vertex count is made. Every vertex then gets the same color.
            var temp = meshFilter.mesh;
            if (temp != null)
            {
                var colorArr = temp.colors;
                if (colorArr.Length == 0)
                    colorArr = new Color[temp.vertices.Length];
                for (int i = 0; i < colorArr.Length; i++)
                    colorArr[i] = color;
                temp.colors = colorArr;
            }
        }

        public static void ChangeMeshColor(this MeshFilter comp, Color32 color)
        {
            // Color32 converts implicitly to Color, with channels scaled from 0–255 to 0–1.
            Color c = color;
            comp.ChangeMeshColor(c);
        }

        public static void ChangeMeshColor(this MeshFilter comp, uint colorCode)
        {
            comp.ChangeMeshColor(colorCode.ToColor());
        }

        /// <summary>
        /// Returns the mesh's color value, if not exists returns white
        /// </summary>
        /// <param name="meshFilter"></param>
        /// <returns></returns>
        public static Color GetMeshColor(this MeshFilter meshFilter)
        {
            // Reads only the first vertex color, matching the uniform color ChangeMeshColor
            // writes. Reading mesh here also instantiates it.
            var temp = meshFilter.mesh;
            if (temp != null)
            {
                var c = temp.colors;
                if (c.Length == 0)
                    return Color.white;
                return c[0];
            }
            return Color.white;
        }

        public static Color ToColor(this uint colorCode)
        {
            // The code is packed as 0xRRGGBBAA, with red in the top byte and alpha in the lowest.
            // For example, 0xFF0000FF gives opaque red and 0x00FF0080 gives half-transparent
            // green. Each value is masked and shifted down to 0..255, so Convert.ToByte never
            // overflows.
            byte r = Convert.ToByte((colorCode & 0xFF000000) >> 24);
            byte g = Convert.ToByte((colorCode & 0x00FF0000) >> 16);
            byte b = Convert.ToByte((colorCode & 0x0000FF00) >> 8);
            byte a = Convert.ToByte((colorCode & 0x000000FF));
            return new Color32(r, g, b, a);
        }

        public static Color ToColor(this int colorCode)
        {
            // The cast keeps the bit pattern, so negative ints map to codes with the top bit set;
            // for example, -1 becomes 0xFFFFFFFF, which is opaque white.
            return ((uint)colorCode).ToColor();
        }

        public static Color ChangeAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        #endregion

        #region PHYSICS

        public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            // The push points from the explosion toward the body and falls off linearly. wearoff
            // is 1 at the center and 0 at explosionRadius; for example, radius 10 and distance 4
            // give 0.6, so the force is scaled by 0.6. At or beyond the radius the force is zero.
            // AddForce takes a Vector2, so the z part is dropped.
            var dir = (body.transform.position - explosionPosition);
            float wearoff = 1 - (dir.magnitude / explosionRadius);
            body.AddForce((dir.normalized * (wearoff > 0 ? explosionForce : 0)) * wearoff);
        }


        public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius, float upliftModifier)
        {
            var dir = (body.transform.position - explosionPosition);
            float wearoff = 1 - (dir.magnitude / explosionRadius);
            Vector3 baseForce = (dir.normalized * (wearoff > 0 ? explosionForce : 0)) * wearoff;
            body.AddForce(baseForce);
            // upliftWearoff depends only on upliftModifier and the radius, not on distance; for
            // example, modifier 2 with radius 10 gives 0.8. The upward push is force times the
            // distance wearoff times 0.8. It is applied as a second AddForce after the radial one.
            float upliftWearoff = 1 - upliftModifier / explosionRadius;
            Vector3 upliftForce = Vector2.up * (wearoff > 0 ? explosionForce : 0) * wearoff * upliftWearoff;
            body.AddForce(upliftForce);
        }

        #endregion

        #region TIMESPAN EXT

        public static string TimeFormat(this TimeSpan span)
        {
            string str = string.Empty;
            // Only the two largest units are shown and the rest are dropped: 1 day 5 h 30 min
            // gives "1d 5hr", and 90 seconds gives "1min 30sec". TotalDays is used so that long
            // spans still show the full day count. Negative spans fall to the seconds branch with
            // a negative value.
            if (span.TotalDays >= 1)
            {
                str = string.Format("{0}d {1}hr", (int)span.TotalDays, span.Hours);
            }
            else if (span.Hours > 0)
            {
                str = string.Format("{0}hr {1}min", span.Hours, span.Minutes);
            }
            else if (span.Minutes > 0)
            {
                str = string.Format("{0}min {1}sec", span.Minutes, span.Seconds);
            }
            else
            {
                str = string.Format("{0}sec", span.Seconds);
            }

            return str;
        }

        #endregion

        #region SPRITE EXT

        public static void UpdatePhysicsShape(this PolygonCollider2D col, Sprite sprite)
        {
            // pathCount is set before the loop so that SetPath has a slot for each of the sprite's
            // physics shapes, and any extra old paths are removed. A sprite with no physics shapes
            // leaves the collider with zero paths.
            col.pathCount = sprite.GetPhysicsShapeCount();
            for (int i = 0; i < col.pathCount; i++)
            {
                var points = new List<Vector2>();
                sprite.GetPhysicsShape(i, points);
                col.SetPath(i, points.ToArray());
            }
        }

        #endregion
    }
}
