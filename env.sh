# Sourced by build.sh and start.sh: the environment the suite runs in under mono.
export MONO_IOMAP=all
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-$HOME/.mono/registry}"
if [ -z "$DISPLAY" ]; then
  export DISPLAY=:97
  if ! xdpyinfo -display :97 >/dev/null 2>&1 && ! pgrep -f "Xvfb :97" >/dev/null; then
    (Xvfb :97 -screen 0 1280x1024x24 -nolisten tcp >/dev/null 2>&1 &)
    sleep 1
  fi
fi
