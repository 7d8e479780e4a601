@echo off
rem Restarts Galtezo after a language, licence or account change: ends the running program and starts it again from this folder.
taskkill /F /IM Galtezo.exe >nul 2>&1
timeout /t 2 /nobreak >nul
start "" "%~dp0Galtezo.exe"
