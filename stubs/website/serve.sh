#!/bin/sh
# Stand-in for the vendor's website, which the update check and the licence lookups (AppUpdates)
# read. It serves the pages of a folder on 127.0.0.1 with Python's own static file server:
#   sh stubs/website/serve.sh [folder] [port]
# The folder defaults to stubs/website/pages, the port to 8080. Point the converter at it with the
# setting website_address (for example http://127.0.0.1:8080). As a licence server it always
# refuses: its information page holds no licence entries, so every key is not found.
here=$(dirname "$0")
exec python3 -m http.server "${2:-8080}" --bind 127.0.0.1 --directory "${1:-$here/pages}"
