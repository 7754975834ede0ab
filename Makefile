# make test: builds Monitor and the stand-ins, runs the tests on a virtual X display.
# make run:  builds, then starts Monitor.exe from its output folder on the current DISPLAY.

OUT   = src/bin/Debug/net48
LIBS  = stubs/bin/libUser32.so stubs/bin/libDxva2.so
# Windows always has this key, which MainForm.OnLoad reads; Mono's registry starts without it.
RUN   = $(HOME)/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run
# Mono looks up User32.dll and Dxva2.dll as libUser32.so and libDxva2.so.
STUBS = LD_LIBRARY_PATH=$(CURDIR)/stubs/bin

.PHONY: build run test

build: $(LIBS)
	dotnet build src/Monitor.csproj

stubs/bin/libUser32.so: stubs/user32.c
	mkdir -p stubs/bin
	gcc -shared -fPIC -O2 -Wall -o $@ $< -lX11 -lpthread

stubs/bin/libDxva2.so: stubs/dxva2.c
	mkdir -p stubs/bin
	gcc -shared -fPIC -O2 -Wall -o $@ $<

run: build
	mkdir -p "$(RUN)"
	cd $(OUT) && $(STUBS) mono Monitor.exe

test: $(LIBS)
	mkdir -p "$(RUN)"
	$(STUBS) xvfb-run -a dotnet test tests
