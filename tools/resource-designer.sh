#!/usr/bin/env bash
# Makes an app's Resource ids with Debian's aapt (packages aapt, android-framework-res), as the
# Xamarin.Android build does: file names are lower-cased for aapt, ids keep the names of the files.
# Usage: tools/resource-designer.sh APP_FOLDER NAMESPACE > APP_FOLDER/Resource.designer.cs
set -euo pipefail
app=$1 ns=$2 tmp=$(mktemp -d)
cp -r "$app/Resources" "$tmp/res"
find "$tmp/res" -type f | while read -r f; do n=$(dirname "$f")/$(basename "$f" | tr A-Z a-z); [ "$f" = "$n" ] || mv "$f" "$n"; done
mkdir -p "$tmp/gen"; aapt package -f -m -J "$tmp/gen" -S "$tmp/res" -M "$app/AndroidManifest.xml" -I /usr/share/android-framework-res/framework-res.apk
names=$(find "$app/Resources" -type f -printf '%f\n' | sed 's/\..*//'; grep -rhoE '@\+id/\w+' "$app/Resources" | sed 's|@+id/||')
echo "// Made by tools/resource-designer.sh from $app/Resources with aapt; do not edit."
echo "namespace $ns {"
echo "    public partial class Resource {"
find "$tmp/gen" -name R.java -exec cat {} + | sed -nE 's/^\s*public static final class (\w+) \{/\1/p; s/^\s*public static final int (\w+)=(0x[0-9a-f]+);/\1 \2/p' | while read -r a b; do
  if [ -z "$b" ]; then [ -n "${open:-}" ] && echo "        }"; open=1; echo "        public partial class ${a^} {"; else
    orig=$(printf '%s\n' $names | grep -ix -- "$a" | head -1 || true); echo "            public const int ${orig:-$a} = $b;"; fi
done
echo "        }"; echo "    }"; echo "}"
