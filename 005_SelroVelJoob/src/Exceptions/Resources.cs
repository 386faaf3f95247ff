/*
 * Exposes a fixed set of localized strings as static read-only properties. Each one fetches a
 * single entry from the class's ResourceManager, using a key identical to the property's own name
 * and resourceCulture as the culture. Entries come in groups keyed by a code such as P05001, with
 * Action, Cause and Text suffixes, listed in ordinal key order. No value is kept between reads, so
 * every get is a fresh lookup. A change to resourceCulture, or to the current UI culture while
 * resourceCulture is null, therefore applies on the very next read.
 */
namespace SelroVel.Joob.Exceptions {
    public partial class Resources {
        
        /// <summary>
        /// The P035xx codes come first, running from P03506 to P03520. This getter has no backing
        /// field, and neither does any getter after it. It passes the key to the ResourceManager
        /// and returns the result unchanged, so two reads can give different strings if the culture
        /// in effect differs between them.
        /// </summary>
        public static string Jom_P03506Cause {
            get {
                // GetString searches resourceCulture first and then its parent cultures, ending at
                // the neutral resources. With resourceCulture set to de-AT, the order is de-AT,
                // then de, then neutral, and the first one holding this key supplies the value.
                // When resourceCulture is null, the calling thread's current UI culture is used in
                // its place.
                return ResourceManager.GetString("Jom_P03506Cause", resourceCulture);
            }
        }
        
        /// <summary>
        /// Within a code, keys ending in Text sort after those ending in Cause under ordinal
        /// comparison, since T follows C. That is why this member comes right after
        /// Jom_P03506Cause, and the same placement is repeated for every code below.
        /// </summary>
        public static string Jom_P03506Text {
            get {
                // The compiler does not link this literal to the property name. A rename has to
                // change both the property and the literal, or the lookup finds no entry and the
                // getter returns null.
                return ResourceManager.GetString("Jom_P03506Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P03507 has an Action, a Cause and a Text entry, each read by its own property. Nothing
        /// here combines them, so a caller that needs all three makes three separate lookups.
        /// </summary>
        public static string Jom_P03507Action {
            get {
                // When no culture in the fallback chain holds the key, GetString returns null
                // instead of throwing. String concatenation then treats the value as empty, but
                // calling a method on it directly throws a NullReferenceException.
                return ResourceManager.GetString("Jom_P03507Action", resourceCulture);
            }
        }
        
        /// <summary>
        /// The stored value is returned exactly as held in the resources. Any composite-format
        /// placeholders it contains stay unfilled until a caller passes the string to string.Format
        /// with arguments.
        /// </summary>
        public static string Jom_P03507Cause {
            get {
                return ResourceManager.GetString("Jom_P03507Cause", resourceCulture);
            }
        }
        
        /// <summary>
        /// Because each read is independent, a caller can end up mixing cultures. If
        /// resourceCulture is null and the thread's UI culture changes from en to fr between
        /// reading Jom_P03507Cause and this property, the Cause comes from en and the Text from fr.
        /// </summary>
        public static string Jom_P03507Text {
            get {
                return ResourceManager.GetString("Jom_P03507Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// All members are static, so they are read as Resources.Jom_P03508Action with no instance.
        /// Every getter is a pure lookup with no side effect in this class, so the order in which
        /// callers touch these properties does not matter.
        /// </summary>
        public static string Jom_P03508Action {
            get {
                // GetString throws MissingManifestResourceException when no usable resource set
                // exists even for the neutral culture. It throws InvalidOperationException when
                // the entry under this key exists but is not a string, and neither exception is
                // caught here.
                return ResourceManager.GetString("Jom_P03508Action", resourceCulture);
            }
        }
        
        public static string Jom_P03508Cause {
            get {
                return ResourceManager.GetString("Jom_P03508Cause", resourceCulture);
            }
        }
        
        public static string Jom_P03508Text {
            get {
                return ResourceManager.GetString("Jom_P03508Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P03509 keeps the Action, Cause, Text layout. A new entry for an existing code goes
        /// between its neighbours so that ordinal key order is preserved.
        /// </summary>
        public static string Jom_P03509Action {
            get {
                return ResourceManager.GetString("Jom_P03509Action", resourceCulture);
            }
        }
        
        public static string Jom_P03509Cause {
            get {
                return ResourceManager.GetString("Jom_P03509Cause", resourceCulture);
            }
        }
        
        public static string Jom_P03509Text {
            get {
                return ResourceManager.GetString("Jom_P03509Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P03510 is the last code before a jump in numbering: the next member belongs to P03512.
        /// </summary>
        public static string Jom_P03510Action {
            get {
                return ResourceManager.GetString("Jom_P03510Action", resourceCulture);
            }
        }
        
        public static string Jom_P03510Cause {
            get {
                return ResourceManager.GetString("Jom_P03510Cause", resourceCulture);
            }
        }
        
        public static string Jom_P03510Text {
            get {
                return ResourceManager.GetString("Jom_P03510Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// The codes here are not consecutive, since P03510 is followed by P03512. Nothing in this
        /// class maps a number to a property, so a caller has to name the property directly and
        /// cannot step through codes by arithmetic.
        /// </summary>
        public static string Jom_P03512Action {
            get {
                // Key matching is case-sensitive unless IgnoreCase is set on the ResourceManager.
                // Under the default, a lookup for Jom_p03512Action would not find this entry and
                // would return null.
                return ResourceManager.GetString("Jom_P03512Action", resourceCulture);
            }
        }
        
        public static string Jom_P03512Cause {
            get {
                return ResourceManager.GetString("Jom_P03512Cause", resourceCulture);
            }
        }
        
        public static string Jom_P03512Text {
            get {
                return ResourceManager.GetString("Jom_P03512Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P03513 and P03514 continue the run begun at P03512, each with all three suffixes.
        /// </summary>
        public static string Jom_P03513Action {
            get {
                return ResourceManager.GetString("Jom_P03513Action", resourceCulture);
            }
        }
        
        public static string Jom_P03513Cause {
            get {
                return ResourceManager.GetString("Jom_P03513Cause", resourceCulture);
            }
        }
        
        public static string Jom_P03513Text {
            get {
                return ResourceManager.GetString("Jom_P03513Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P03514 is followed by P03517, which is the next gap in this group's numbering.
        /// </summary>
        public static string Jom_P03514Action {
            get {
                return ResourceManager.GetString("Jom_P03514Action", resourceCulture);
            }
        }
        
        public static string Jom_P03514Cause {
            get {
                return ResourceManager.GetString("Jom_P03514Cause", resourceCulture);
            }
        }
        
        public static string Jom_P03514Text {
            get {
                return ResourceManager.GetString("Jom_P03514Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P03517 resumes the P035xx run after P03514. Its three keys sort ahead of P03518's
        /// because the digits are compared left to right and 7 precedes 8.
        /// </summary>
        public static string Jom_P03517Action {
            get {
                return ResourceManager.GetString("Jom_P03517Action", resourceCulture);
            }
        }
        
        public static string Jom_P03517Cause {
            get {
                return ResourceManager.GetString("Jom_P03517Cause", resourceCulture);
            }
        }
        
        public static string Jom_P03517Text {
            get {
                return ResourceManager.GetString("Jom_P03517Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P03518 follows the same three-key layout; the Action getter passes only its own key and
        /// the shared resourceCulture.
        /// </summary>
        public static string Jom_P03518Action {
            get {
                return ResourceManager.GetString("Jom_P03518Action", resourceCulture);
            }
        }
        
        public static string Jom_P03518Cause {
            get {
                return ResourceManager.GetString("Jom_P03518Cause", resourceCulture);
            }
        }
        
        public static string Jom_P03518Text {
            get {
                return ResourceManager.GetString("Jom_P03518Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P03519 sits between P03518 and P03520. Ordinal order and numeric order agree here
        /// because every code has the same five-digit width.
        /// </summary>
        public static string Jom_P03519Action {
            get {
                return ResourceManager.GetString("Jom_P03519Action", resourceCulture);
            }
        }
        
        public static string Jom_P03519Cause {
            get {
                return ResourceManager.GetString("Jom_P03519Cause", resourceCulture);
            }
        }
        
        public static string Jom_P03519Text {
            get {
                return ResourceManager.GetString("Jom_P03519Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P03520 is the highest code in the P035xx group; the members that follow start the P050xx
        /// codes.
        /// </summary>
        public static string Jom_P03520Action {
            get {
                return ResourceManager.GetString("Jom_P03520Action", resourceCulture);
            }
        }
        
        public static string Jom_P03520Cause {
            get {
                return ResourceManager.GetString("Jom_P03520Cause", resourceCulture);
            }
        }
        
        public static string Jom_P03520Text {
            get {
                return ResourceManager.GetString("Jom_P03520Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// The P050xx group begins here. Codes are zero-padded to five digits, so ordinal key order
        /// matches numeric order: comparing "Jom_P03520Text" with "Jom_P05001Action", the first
        /// differing character is 3 against 5, which places every P035xx key first. Codes P05001
        /// through P05036 follow one another without a gap.
        /// </summary>
        public static string Jom_P05001Action {
            get {
                // The ResourceManager keeps a resource set per culture once it has loaded one. The
                // first read for a culture may locate and open a satellite assembly, but later
                // reads of this or any other key in that culture reuse the loaded set.
                return ResourceManager.GetString("Jom_P05001Action", resourceCulture);
            }
        }
        
        public static string Jom_P05001Cause {
            get {
                return ResourceManager.GetString("Jom_P05001Cause", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Text entry for P05001 comes from the same per-culture resource set as its Action and
        /// Cause. A culture whose set lacks only this key still falls back to the parent culture
        /// for it alone.
        /// </summary>
        public static string Jom_P05001Text {
            get {
                return ResourceManager.GetString("Jom_P05001Text", resourceCulture);
            }
        }
        
        public static string Jom_P05002Action {
            get {
                return ResourceManager.GetString("Jom_P05002Action", resourceCulture);
            }
        }
        
        public static string Jom_P05002Cause {
            get {
                return ResourceManager.GetString("Jom_P05002Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05002Text {
            get {
                return ResourceManager.GetString("Jom_P05002Text", resourceCulture);
            }
        }
        
        public static string Jom_P05003Action {
            get {
                return ResourceManager.GetString("Jom_P05003Action", resourceCulture);
            }
        }
        
        public static string Jom_P05003Cause {
            get {
                return ResourceManager.GetString("Jom_P05003Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05003Text {
            get {
                return ResourceManager.GetString("Jom_P05003Text", resourceCulture);
            }
        }
        
        public static string Jom_P05004Action {
            get {
                return ResourceManager.GetString("Jom_P05004Action", resourceCulture);
            }
        }
        
        public static string Jom_P05004Cause {
            get {
                return ResourceManager.GetString("Jom_P05004Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05004Text {
            get {
                return ResourceManager.GetString("Jom_P05004Text", resourceCulture);
            }
        }
        
        public static string Jom_P05005Action {
            get {
                return ResourceManager.GetString("Jom_P05005Action", resourceCulture);
            }
        }
        
        public static string Jom_P05005Cause {
            get {
                return ResourceManager.GetString("Jom_P05005Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05005Text {
            get {
                return ResourceManager.GetString("Jom_P05005Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05006 is read like the rest; an empty string stored under a key is returned as empty,
        /// which is distinct from the null returned when the key is absent.
        /// </summary>
        public static string Jom_P05006Action {
            get {
                return ResourceManager.GetString("Jom_P05006Action", resourceCulture);
            }
        }
        
        public static string Jom_P05006Cause {
            get {
                return ResourceManager.GetString("Jom_P05006Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05006Text {
            get {
                return ResourceManager.GetString("Jom_P05006Text", resourceCulture);
            }
        }
        
        public static string Jom_P05007Action {
            get {
                return ResourceManager.GetString("Jom_P05007Action", resourceCulture);
            }
        }
        
        public static string Jom_P05007Cause {
            get {
                return ResourceManager.GetString("Jom_P05007Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05007Text {
            get {
                return ResourceManager.GetString("Jom_P05007Text", resourceCulture);
            }
        }
        
        public static string Jom_P05008Action {
            get {
                return ResourceManager.GetString("Jom_P05008Action", resourceCulture);
            }
        }
        
        public static string Jom_P05008Cause {
            get {
                return ResourceManager.GetString("Jom_P05008Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05008Text {
            get {
                return ResourceManager.GetString("Jom_P05008Text", resourceCulture);
            }
        }
        
        public static string Jom_P05009Action {
            get {
                return ResourceManager.GetString("Jom_P05009Action", resourceCulture);
            }
        }
        
        public static string Jom_P05009Cause {
            get {
                return ResourceManager.GetString("Jom_P05009Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05009Text {
            get {
                return ResourceManager.GetString("Jom_P05009Text", resourceCulture);
            }
        }
        
        public static string Jom_P05010Action {
            get {
                return ResourceManager.GetString("Jom_P05010Action", resourceCulture);
            }
        }
        
        public static string Jom_P05010Cause {
            get {
                return ResourceManager.GetString("Jom_P05010Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05010Text {
            get {
                return ResourceManager.GetString("Jom_P05010Text", resourceCulture);
            }
        }
        
        public static string Jom_P05011Action {
            get {
                return ResourceManager.GetString("Jom_P05011Action", resourceCulture);
            }
        }
        
        public static string Jom_P05011Cause {
            get {
                return ResourceManager.GetString("Jom_P05011Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05011Text {
            get {
                return ResourceManager.GetString("Jom_P05011Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05012 sits midway through the consecutive P05001 to P05036 run. A new code in this
        /// range goes in numeric position, which is also its ordinal position.
        /// </summary>
        public static string Jom_P05012Action {
            get {
                return ResourceManager.GetString("Jom_P05012Action", resourceCulture);
            }
        }
        
        public static string Jom_P05012Cause {
            get {
                return ResourceManager.GetString("Jom_P05012Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05012Text {
            get {
                return ResourceManager.GetString("Jom_P05012Text", resourceCulture);
            }
        }
        
        public static string Jom_P05013Action {
            get {
                return ResourceManager.GetString("Jom_P05013Action", resourceCulture);
            }
        }
        
        public static string Jom_P05013Cause {
            get {
                return ResourceManager.GetString("Jom_P05013Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05013Text {
            get {
                return ResourceManager.GetString("Jom_P05013Text", resourceCulture);
            }
        }
        
        public static string Jom_P05014Action {
            get {
                return ResourceManager.GetString("Jom_P05014Action", resourceCulture);
            }
        }
        
        public static string Jom_P05014Cause {
            get {
                return ResourceManager.GetString("Jom_P05014Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05014Text {
            get {
                return ResourceManager.GetString("Jom_P05014Text", resourceCulture);
            }
        }
        
        public static string Jom_P05015Action {
            get {
                return ResourceManager.GetString("Jom_P05015Action", resourceCulture);
            }
        }
        
        public static string Jom_P05015Cause {
            get {
                return ResourceManager.GetString("Jom_P05015Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05015Text {
            get {
                return ResourceManager.GetString("Jom_P05015Text", resourceCulture);
            }
        }
        
        public static string Jom_P05016Action {
            get {
                return ResourceManager.GetString("Jom_P05016Action", resourceCulture);
            }
        }
        
        public static string Jom_P05016Cause {
            get {
                return ResourceManager.GetString("Jom_P05016Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05016Text {
            get {
                return ResourceManager.GetString("Jom_P05016Text", resourceCulture);
            }
        }
        
        public static string Jom_P05017Action {
            get {
                return ResourceManager.GetString("Jom_P05017Action", resourceCulture);
            }
        }
        
        public static string Jom_P05017Cause {
            get {
                return ResourceManager.GetString("Jom_P05017Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05017Text {
            get {
                return ResourceManager.GetString("Jom_P05017Text", resourceCulture);
            }
        }
        
        public static string Jom_P05018Action {
            get {
                return ResourceManager.GetString("Jom_P05018Action", resourceCulture);
            }
        }
        
        public static string Jom_P05018Cause {
            get {
                return ResourceManager.GetString("Jom_P05018Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05018Text {
            get {
                return ResourceManager.GetString("Jom_P05018Text", resourceCulture);
            }
        }
        
        public static string Jom_P05019Action {
            get {
                return ResourceManager.GetString("Jom_P05019Action", resourceCulture);
            }
        }
        
        public static string Jom_P05019Cause {
            get {
                return ResourceManager.GetString("Jom_P05019Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05019Text {
            get {
                return ResourceManager.GetString("Jom_P05019Text", resourceCulture);
            }
        }
        
        public static string Jom_P05020Action {
            get {
                return ResourceManager.GetString("Jom_P05020Action", resourceCulture);
            }
        }
        
        public static string Jom_P05020Cause {
            get {
                return ResourceManager.GetString("Jom_P05020Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05020Text {
            get {
                return ResourceManager.GetString("Jom_P05020Text", resourceCulture);
            }
        }
        
        public static string Jom_P05021Action {
            get {
                return ResourceManager.GetString("Jom_P05021Action", resourceCulture);
            }
        }
        
        public static string Jom_P05021Cause {
            get {
                return ResourceManager.GetString("Jom_P05021Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05021Text {
            get {
                return ResourceManager.GetString("Jom_P05021Text", resourceCulture);
            }
        }
        
        public static string Jom_P05022Action {
            get {
                return ResourceManager.GetString("Jom_P05022Action", resourceCulture);
            }
        }
        
        public static string Jom_P05022Cause {
            get {
                return ResourceManager.GetString("Jom_P05022Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05022Text {
            get {
                return ResourceManager.GetString("Jom_P05022Text", resourceCulture);
            }
        }
        
        public static string Jom_P05023Action {
            get {
                return ResourceManager.GetString("Jom_P05023Action", resourceCulture);
            }
        }
        
        public static string Jom_P05023Cause {
            get {
                return ResourceManager.GetString("Jom_P05023Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05023Text {
            get {
                return ResourceManager.GetString("Jom_P05023Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05024's getters behave identically to their neighbours. Only the key literal differs,
        /// so a copy-paste edit that leaves the old literal in place silently returns another
        /// code's string.
        /// </summary>
        public static string Jom_P05024Action {
            get {
                return ResourceManager.GetString("Jom_P05024Action", resourceCulture);
            }
        }
        
        public static string Jom_P05024Cause {
            get {
                return ResourceManager.GetString("Jom_P05024Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05024Text {
            get {
                return ResourceManager.GetString("Jom_P05024Text", resourceCulture);
            }
        }
        
        public static string Jom_P05025Action {
            get {
                return ResourceManager.GetString("Jom_P05025Action", resourceCulture);
            }
        }
        
        public static string Jom_P05025Cause {
            get {
                return ResourceManager.GetString("Jom_P05025Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05025Text {
            get {
                return ResourceManager.GetString("Jom_P05025Text", resourceCulture);
            }
        }
        
        public static string Jom_P05026Action {
            get {
                return ResourceManager.GetString("Jom_P05026Action", resourceCulture);
            }
        }
        
        public static string Jom_P05026Cause {
            get {
                return ResourceManager.GetString("Jom_P05026Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05026Text {
            get {
                return ResourceManager.GetString("Jom_P05026Text", resourceCulture);
            }
        }
        
        public static string Jom_P05027Action {
            get {
                return ResourceManager.GetString("Jom_P05027Action", resourceCulture);
            }
        }
        
        public static string Jom_P05027Cause {
            get {
                return ResourceManager.GetString("Jom_P05027Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05027Text {
            get {
                return ResourceManager.GetString("Jom_P05027Text", resourceCulture);
            }
        }
        
        public static string Jom_P05028Action {
            get {
                return ResourceManager.GetString("Jom_P05028Action", resourceCulture);
            }
        }
        
        public static string Jom_P05028Cause {
            get {
                return ResourceManager.GetString("Jom_P05028Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05028Text {
            get {
                return ResourceManager.GetString("Jom_P05028Text", resourceCulture);
            }
        }
        
        public static string Jom_P05029Action {
            get {
                return ResourceManager.GetString("Jom_P05029Action", resourceCulture);
            }
        }
        
        public static string Jom_P05029Cause {
            get {
                return ResourceManager.GetString("Jom_P05029Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05029Text {
            get {
                return ResourceManager.GetString("Jom_P05029Text", resourceCulture);
            }
        }
        
        public static string Jom_P05030Action {
            get {
                return ResourceManager.GetString("Jom_P05030Action", resourceCulture);
            }
        }
        
        public static string Jom_P05030Cause {
            get {
                return ResourceManager.GetString("Jom_P05030Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05030Text {
            get {
                return ResourceManager.GetString("Jom_P05030Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05031 through P05036 close the consecutive stretch of the P050xx group.
        /// </summary>
        public static string Jom_P05031Action {
            get {
                return ResourceManager.GetString("Jom_P05031Action", resourceCulture);
            }
        }
        
        public static string Jom_P05031Cause {
            get {
                return ResourceManager.GetString("Jom_P05031Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05031Text {
            get {
                return ResourceManager.GetString("Jom_P05031Text", resourceCulture);
            }
        }
        
        public static string Jom_P05032Action {
            get {
                return ResourceManager.GetString("Jom_P05032Action", resourceCulture);
            }
        }
        
        public static string Jom_P05032Cause {
            get {
                return ResourceManager.GetString("Jom_P05032Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05032Text {
            get {
                return ResourceManager.GetString("Jom_P05032Text", resourceCulture);
            }
        }
        
        public static string Jom_P05033Action {
            get {
                return ResourceManager.GetString("Jom_P05033Action", resourceCulture);
            }
        }
        
        public static string Jom_P05033Cause {
            get {
                return ResourceManager.GetString("Jom_P05033Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05033Text {
            get {
                return ResourceManager.GetString("Jom_P05033Text", resourceCulture);
            }
        }
        
        public static string Jom_P05034Action {
            get {
                return ResourceManager.GetString("Jom_P05034Action", resourceCulture);
            }
        }
        
        public static string Jom_P05034Cause {
            get {
                return ResourceManager.GetString("Jom_P05034Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05034Text {
            get {
                return ResourceManager.GetString("Jom_P05034Text", resourceCulture);
            }
        }
        
        public static string Jom_P05035Action {
            get {
                return ResourceManager.GetString("Jom_P05035Action", resourceCulture);
            }
        }
        
        public static string Jom_P05035Cause {
            get {
                return ResourceManager.GetString("Jom_P05035Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05035Text {
            get {
                return ResourceManager.GetString("Jom_P05035Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05036 is the last code before a gap: its Text getter is followed directly by P05038's
        /// Action.
        /// </summary>
        public static string Jom_P05036Action {
            get {
                return ResourceManager.GetString("Jom_P05036Action", resourceCulture);
            }
        }
        
        public static string Jom_P05036Cause {
            get {
                return ResourceManager.GetString("Jom_P05036Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05036Text {
            get {
                return ResourceManager.GetString("Jom_P05036Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05038 follows P05036 directly. Under ordinal order the digit 8 sorts after 6, so these
        /// keys come next.
        /// </summary>
        public static string Jom_P05038Action {
            get {
                return ResourceManager.GetString("Jom_P05038Action", resourceCulture);
            }
        }
        
        public static string Jom_P05038Cause {
            get {
                return ResourceManager.GetString("Jom_P05038Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05038Text {
            get {
                return ResourceManager.GetString("Jom_P05038Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05039 and P05040 continue from P05038 with the usual three suffixes.
        /// </summary>
        public static string Jom_P05039Action {
            get {
                return ResourceManager.GetString("Jom_P05039Action", resourceCulture);
            }
        }
        
        public static string Jom_P05039Cause {
            get {
                return ResourceManager.GetString("Jom_P05039Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05039Text {
            get {
                return ResourceManager.GetString("Jom_P05039Text", resourceCulture);
            }
        }
        
        public static string Jom_P05040Action {
            get {
                return ResourceManager.GetString("Jom_P05040Action", resourceCulture);
            }
        }
        
        public static string Jom_P05040Cause {
            get {
                return ResourceManager.GetString("Jom_P05040Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05040Text {
            get {
                return ResourceManager.GetString("Jom_P05040Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05045 follows P05040 and is the highest P050xx code here.
        /// </summary>
        public static string Jom_P05045Action {
            get {
                return ResourceManager.GetString("Jom_P05045Action", resourceCulture);
            }
        }
        
        public static string Jom_P05045Cause {
            get {
                return ResourceManager.GetString("Jom_P05045Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05045Text {
            get {
                return ResourceManager.GetString("Jom_P05045Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// The P052xx group runs from P05200 to P05203. Its keys sort after "Jom_P05045Text"
        /// because the third digit of the code, 2, is higher than the 0 in every P050xx code.
        /// </summary>
        public static string Jom_P05200Action {
            get {
                return ResourceManager.GetString("Jom_P05200Action", resourceCulture);
            }
        }
        
        public static string Jom_P05200Cause {
            get {
                return ResourceManager.GetString("Jom_P05200Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05200Text {
            get {
                return ResourceManager.GetString("Jom_P05200Text", resourceCulture);
            }
        }
        
        public static string Jom_P05201Action {
            get {
                return ResourceManager.GetString("Jom_P05201Action", resourceCulture);
            }
        }
        
        public static string Jom_P05201Cause {
            get {
                return ResourceManager.GetString("Jom_P05201Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05201Text {
            get {
                return ResourceManager.GetString("Jom_P05201Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05202 keeps the Action, Cause, Text order.
        /// </summary>
        public static string Jom_P05202Action {
            get {
                return ResourceManager.GetString("Jom_P05202Action", resourceCulture);
            }
        }
        
        public static string Jom_P05202Cause {
            get {
                return ResourceManager.GetString("Jom_P05202Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05202Text {
            get {
                return ResourceManager.GetString("Jom_P05202Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05203 ends the P052xx group; the next member opens the P055xx codes.
        /// </summary>
        public static string Jom_P05203Action {
            get {
                return ResourceManager.GetString("Jom_P05203Action", resourceCulture);
            }
        }
        
        public static string Jom_P05203Cause {
            get {
                return ResourceManager.GetString("Jom_P05203Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05203Text {
            get {
                return ResourceManager.GetString("Jom_P05203Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// The P055xx group starts at P05500 and runs consecutively to P05507. Its keys sort after
        /// every P052xx key because the third digit, 5, exceeds 2.
        /// </summary>
        public static string Jom_P05500Action {
            get {
                return ResourceManager.GetString("Jom_P05500Action", resourceCulture);
            }
        }
        
        public static string Jom_P05500Cause {
            get {
                return ResourceManager.GetString("Jom_P05500Cause", resourceCulture);
            }
        }
        
        /// <summary>
        /// A null resourceCulture makes this getter follow the UI culture of whichever thread reads
        /// it. Two threads with different UI cultures can receive different strings for the same
        /// key at the same time.
        /// </summary>
        public static string Jom_P05500Text {
            get {
                return ResourceManager.GetString("Jom_P05500Text", resourceCulture);
            }
        }
        
        public static string Jom_P05501Action {
            get {
                return ResourceManager.GetString("Jom_P05501Action", resourceCulture);
            }
        }
        
        public static string Jom_P05501Cause {
            get {
                return ResourceManager.GetString("Jom_P05501Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05501Text {
            get {
                return ResourceManager.GetString("Jom_P05501Text", resourceCulture);
            }
        }
        
        public static string Jom_P05502Action {
            get {
                return ResourceManager.GetString("Jom_P05502Action", resourceCulture);
            }
        }
        
        public static string Jom_P05502Cause {
            get {
                return ResourceManager.GetString("Jom_P05502Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05502Text {
            get {
                return ResourceManager.GetString("Jom_P05502Text", resourceCulture);
            }
        }
        
        public static string Jom_P05503Action {
            get {
                return ResourceManager.GetString("Jom_P05503Action", resourceCulture);
            }
        }
        
        public static string Jom_P05503Cause {
            get {
                return ResourceManager.GetString("Jom_P05503Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05503Text {
            get {
                return ResourceManager.GetString("Jom_P05503Text", resourceCulture);
            }
        }
        
        public static string Jom_P05504Action {
            get {
                return ResourceManager.GetString("Jom_P05504Action", resourceCulture);
            }
        }
        
        public static string Jom_P05504Cause {
            get {
                return ResourceManager.GetString("Jom_P05504Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05504Text {
            get {
                return ResourceManager.GetString("Jom_P05504Text", resourceCulture);
            }
        }
        
        public static string Jom_P05505Action {
            get {
                return ResourceManager.GetString("Jom_P05505Action", resourceCulture);
            }
        }
        
        public static string Jom_P05505Cause {
            get {
                return ResourceManager.GetString("Jom_P05505Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05505Text {
            get {
                return ResourceManager.GetString("Jom_P05505Text", resourceCulture);
            }
        }
        
        public static string Jom_P05506Action {
            get {
                return ResourceManager.GetString("Jom_P05506Action", resourceCulture);
            }
        }
        
        public static string Jom_P05506Cause {
            get {
                return ResourceManager.GetString("Jom_P05506Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05506Text {
            get {
                return ResourceManager.GetString("Jom_P05506Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05507 closes the consecutive opening run of P055xx; the following code is P05510.
        /// </summary>
        public static string Jom_P05507Action {
            get {
                return ResourceManager.GetString("Jom_P05507Action", resourceCulture);
            }
        }
        
        public static string Jom_P05507Cause {
            get {
                return ResourceManager.GetString("Jom_P05507Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05507Text {
            get {
                return ResourceManager.GetString("Jom_P05507Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05510 follows P05507. P05512 and P05513 come next, and after them P05517.
        /// </summary>
        public static string Jom_P05510Action {
            get {
                return ResourceManager.GetString("Jom_P05510Action", resourceCulture);
            }
        }
        
        public static string Jom_P05510Cause {
            get {
                return ResourceManager.GetString("Jom_P05510Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05510Text {
            get {
                return ResourceManager.GetString("Jom_P05510Text", resourceCulture);
            }
        }
        
        public static string Jom_P05512Action {
            get {
                return ResourceManager.GetString("Jom_P05512Action", resourceCulture);
            }
        }
        
        public static string Jom_P05512Cause {
            get {
                return ResourceManager.GetString("Jom_P05512Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05512Text {
            get {
                return ResourceManager.GetString("Jom_P05512Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05513 precedes P05517. The step in numbering does not affect lookups, since each key is
        /// matched as a whole string.
        /// </summary>
        public static string Jom_P05513Action {
            get {
                return ResourceManager.GetString("Jom_P05513Action", resourceCulture);
            }
        }
        
        public static string Jom_P05513Cause {
            get {
                return ResourceManager.GetString("Jom_P05513Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05513Text {
            get {
                return ResourceManager.GetString("Jom_P05513Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05517 through P05520 form a consecutive run that ends the P055xx group.
        /// </summary>
        public static string Jom_P05517Action {
            get {
                return ResourceManager.GetString("Jom_P05517Action", resourceCulture);
            }
        }
        
        public static string Jom_P05517Cause {
            get {
                return ResourceManager.GetString("Jom_P05517Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05517Text {
            get {
                return ResourceManager.GetString("Jom_P05517Text", resourceCulture);
            }
        }
        
        public static string Jom_P05518Action {
            get {
                return ResourceManager.GetString("Jom_P05518Action", resourceCulture);
            }
        }
        
        public static string Jom_P05518Cause {
            get {
                return ResourceManager.GetString("Jom_P05518Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05518Text {
            get {
                return ResourceManager.GetString("Jom_P05518Text", resourceCulture);
            }
        }
        
        public static string Jom_P05519Action {
            get {
                return ResourceManager.GetString("Jom_P05519Action", resourceCulture);
            }
        }
        
        public static string Jom_P05519Cause {
            get {
                return ResourceManager.GetString("Jom_P05519Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05519Text {
            get {
                return ResourceManager.GetString("Jom_P05519Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05520 is the highest P055xx code; the members after it belong to P057xx.
        /// </summary>
        public static string Jom_P05520Action {
            get {
                return ResourceManager.GetString("Jom_P05520Action", resourceCulture);
            }
        }
        
        public static string Jom_P05520Cause {
            get {
                return ResourceManager.GetString("Jom_P05520Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05520Text {
            get {
                return ResourceManager.GetString("Jom_P05520Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// The P057xx group runs consecutively from P05700 to P05706 and holds the highest codes in
        /// this class. A code beyond P05706 belongs after the last member to keep ordinal order.
        /// </summary>
        public static string Jom_P05700Action {
            get {
                return ResourceManager.GetString("Jom_P05700Action", resourceCulture);
            }
        }
        
        public static string Jom_P05700Cause {
            get {
                return ResourceManager.GetString("Jom_P05700Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05700Text {
            get {
                return ResourceManager.GetString("Jom_P05700Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05701's getters, like all others here, return whatever the resources hold without
        /// trimming or any other changes.
        /// </summary>
        public static string Jom_P05701Action {
            get {
                return ResourceManager.GetString("Jom_P05701Action", resourceCulture);
            }
        }
        
        public static string Jom_P05701Cause {
            get {
                return ResourceManager.GetString("Jom_P05701Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05701Text {
            get {
                return ResourceManager.GetString("Jom_P05701Text", resourceCulture);
            }
        }
        
        public static string Jom_P05702Action {
            get {
                return ResourceManager.GetString("Jom_P05702Action", resourceCulture);
            }
        }
        
        public static string Jom_P05702Cause {
            get {
                return ResourceManager.GetString("Jom_P05702Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05702Text {
            get {
                return ResourceManager.GetString("Jom_P05702Text", resourceCulture);
            }
        }
        
        public static string Jom_P05703Action {
            get {
                return ResourceManager.GetString("Jom_P05703Action", resourceCulture);
            }
        }
        
        public static string Jom_P05703Cause {
            get {
                return ResourceManager.GetString("Jom_P05703Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05703Text {
            get {
                return ResourceManager.GetString("Jom_P05703Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05704 follows the same three-key pattern.
        /// </summary>
        public static string Jom_P05704Action {
            get {
                return ResourceManager.GetString("Jom_P05704Action", resourceCulture);
            }
        }
        
        public static string Jom_P05704Cause {
            get {
                return ResourceManager.GetString("Jom_P05704Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05704Text {
            get {
                return ResourceManager.GetString("Jom_P05704Text", resourceCulture);
            }
        }
        
        public static string Jom_P05705Action {
            get {
                return ResourceManager.GetString("Jom_P05705Action", resourceCulture);
            }
        }
        
        public static string Jom_P05705Cause {
            get {
                return ResourceManager.GetString("Jom_P05705Cause", resourceCulture);
            }
        }
        
        public static string Jom_P05705Text {
            get {
                return ResourceManager.GetString("Jom_P05705Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// P05706 is the highest code here, and its keys sort last of all.
        /// </summary>
        public static string Jom_P05706Action {
            get {
                return ResourceManager.GetString("Jom_P05706Action", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the class's final member. Its key, "Jom_P05706Cause", is passed to GetString
        /// with resourceCulture exactly as every earlier key is.
        /// </summary>
        public static string Jom_P05706Cause {
            get {
                return ResourceManager.GetString("Jom_P05706Cause", resourceCulture);
            }
        }
    }
}
