/*
 * Joins combatant names into an English list for battle messages, using commas between names and "
 * and " before the last.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ClassLibrary.Interfaces;

namespace ClassLibrary {
    public static class TextUtility {
        public static string WriteAsCompoundList(List<ICombatant> targets) {
            var sb = new StringBuilder();
            for (var i = 0; i < targets.Count; i++) {
                sb.Append(targets[i].Name);
                // The separator after name i depends on how many names follow it: a comma while
                // two or more follow, " and " when exactly one follows, and nothing after the last
                // name. For example, three names give "A, B and C", two give "A and B", one gives
                // just the name, and an empty list gives an empty string.
                if (i + 1 < targets.Count - 1) {
                    sb.Append(", ");
                } else if (i + 1 == targets.Count - 1) {
                    sb.Append(" and ");
                }
            }
            return sb.ToString();
        }
    }
}
