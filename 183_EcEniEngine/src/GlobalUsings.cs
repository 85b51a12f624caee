// The engine names the logging namespace as "Logger." beside "using DraneZa;".
global using Logger = DraneZa.Logger;
