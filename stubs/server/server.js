// Stand-in for the two programs the add-in talks to on this machine, which can't be had here:
// the companion desktop program (WebSocket, one JSON object per text frame; the add-in names its
// command in act/op/type/action/msgType/Command, the companion in cmd) and the product's web API
// (HTTP, JSON bodies, the user's session in the Cookie header). It answers from its own memory:
// the users it was started with and what the add-in sent it. The phone and the companion's own
// windows are acted through plain requests under /stub/ (see README).
//
// This file is the core: options, users and sessions, the two servers. Each file in parts/ adds
// the messages and paths of one area: module.exports = (ctx) => { ctx.api['POST /path'] = ... }.
//
//   node stubs/server/server.js [--user phone,password,name,id[,email]]... [--bind 127.0.0.1]
//                               [--api-port 5380] [--ws-port 5381] [--secret text] [--name value]...
'use strict';
const fs = require('fs');
const http = require('http');
const path = require('path');
const crypto = require('crypto');
const zlib = require('zlib');
const { WebSocketServer } = require('ws');

// ---- options: --name value; a name given twice, or --user, collects a list ------------------
const opts = { user: [], bind: '127.0.0.1', 'api-port': 5380, 'ws-port': 5381, secret: 'stand-in' };
const given = new Set();
for (let i = 2; i < process.argv.length; i += 2) {
  const m = /^--([\w-]+)$/.exec(process.argv[i]);
  if (!m || i + 1 >= process.argv.length) throw new Error('bad option ' + process.argv[i]);
  const [name, value] = [m[1], process.argv[i + 1]];
  if (Array.isArray(opts[name])) opts[name].push(value);
  else if (given.has(name)) opts[name] = [].concat(opts[name], value);
  else opts[name] = value;
  given.add(name);
}
if (opts.user.length === 0) opts.user.push('13800000000,secret,Teacher Wang,1001,teacher@example.com');
const users = opts.user.map((spec) => {
  const [phone, password, name, id, email] = spec.split(',');
  return { phone, password, name, id, email: email || '', school: 'Stand-in School', joined: '2024-09-01T08:00:00' };
});

const log = (...a) => console.log(new Date().toISOString().slice(11, 19), ...a);
const ctx = { opts, users, log, state: { received: [] }, api: {}, companion: {}, stub: {}, views: {}, userExtras: [] };

// ---- users and sessions ---------------------------------------------------------------------
// A session token is the user id signed with the secret, so a token stays valid when the
// stand-in is started again with the same secret.
const sign = (id) => crypto.createHmac('sha256', opts.secret).update(String(id)).digest('hex').slice(0, 32);
ctx.tokenOf = (user) => user.id + '.' + sign(user.id);
ctx.userOfToken = (token) => {
  const [id, sig] = String(token || '').split('.');
  return sig && sig === sign(id) ? users.find((u) => u.id === id) : undefined;
};
// The user of a web API request: the session cookie, or a bearer token.
ctx.userOfRequest = (req) => {
  const m = /(?:^|;\s*)sessionid=([^;]+)/.exec(req.headers.cookie || '');
  const bearer = /^Bearer (.+)$/.exec(req.headers.authorization || '');
  return ctx.userOfToken(m ? m[1] : bearer && bearer[1]);
};
ctx.baseUrl = (host) => `http://${host}:${opts['api-port']}`;

// The user as the add-in reads it after a login (RainUserBase); parts add their fields.
ctx.userJson = (user, host) => {
  const token = ctx.tokenOf(user);
  const json = {
    UserId: user.id, Cookie: 'sessionid=' + token, Auth: token, Name: user.name, Nickname: user.name,
    School: user.school, DateJoined: user.joined, Avatar: `${ctx.baseUrl(host)}/avatar/${user.id}.png`,
    User_On_Lessons: [],
  };
  for (const extra of ctx.userExtras) Object.assign(json, extra(user, host));
  return json;
};

// ---- pictures -------------------------------------------------------------------------------
const crcTable = Array.from({ length: 256 }, (_, n) => {
  let c = n;
  for (let k = 0; k < 8; k++) c = c & 1 ? 0xedb88320 ^ (c >>> 1) : c >>> 1;
  return c >>> 0;
});
function crc32(buf) {
  let c = 0xffffffff;
  for (const b of buf) c = crcTable[(c ^ b) & 0xff] ^ (c >>> 8);
  return (c ^ 0xffffffff) >>> 0;
}
function chunk(type, data) {
  const len = Buffer.alloc(4); len.writeUInt32BE(data.length);
  const body = Buffer.concat([Buffer.from(type, 'ascii'), data]);
  const crc = Buffer.alloc(4); crc.writeUInt32BE(crc32(body));
  return Buffer.concat([len, body, crc]);
}
// A square PNG in one colour taken from the text (an avatar per user).
ctx.png = (text, size) => {
  const rgb = crypto.createHash('md5').update(text).digest().subarray(0, 3);
  const row = Buffer.concat([Buffer.from([0]), Buffer.concat(Array(size).fill(rgb))]);
  const header = Buffer.alloc(13);
  header.writeUInt32BE(size, 0); header.writeUInt32BE(size, 4); header[8] = 8; header[9] = 2;
  return Buffer.concat([Buffer.from('89504e470d0a1a0a', 'hex'), chunk('IHDR', header),
    chunk('IDAT', zlib.deflateSync(Buffer.concat(Array(size).fill(row)))), chunk('IEND', Buffer.alloc(0))]);
};

// ---- answers of the web API -----------------------------------------------------------------
ctx.ok = (data) => ({ Status: 200, Success: true, Msg: '', data });
ctx.fail = (status_code, Msg) => ({ Status: 400, Success: false, status_code, Msg });
// A handler's answer that is not JSON (with more headers when given).
ctx.raw = (type, body, headers) => ({ raw: true, type, body, headers });

// ---- the companion program (WebSocket) ------------------------------------------------------
const wss = new WebSocketServer({ host: opts.bind, port: Number(opts['ws-port']) });
ctx.send = (ws, msg) => { log('->', JSON.stringify(msg).slice(0, 200)); ws.send(JSON.stringify(msg)); };
ctx.connections = () => [...wss.clients];

ctx.companion.heartbeat = (ws) => ctx.send(ws, { cmd: 'heartbeat' });
ctx.views.users = () => users.map((u) => ({ id: u.id, phone: u.phone, name: u.name, email: u.email }));
ctx.views.connections = () => ctx.connections().map((ws) => ({ userId: ws.userId, configIndex: ws.configIndex }));
ctx.views.received = () => ctx.state.received;
ctx.stub['GET /stub/'] = () => Object.fromEntries(Object.entries(ctx.views).map(([k, view]) => [k, view()]));

ctx.api['GET /avatar/:id.png'] = (req, body, params) => ctx.raw('image/png', ctx.png(params.id, 64));

for (const file of fs.readdirSync(path.join(__dirname, 'parts')).sort()) require(path.join(__dirname, 'parts', file))(ctx);

wss.on('connection', (ws, req) => {
  ws.host = (req.headers.host || opts.bind).replace(/:\d+$/, '');
  log('companion: add-in connected');
  ws.on('message', (data) => {
    let msg;
    try { msg = JSON.parse(data); } catch (e) { return log('bad message', String(data)); }
    const name = msg.act || msg.op || msg.type || msg.action || msg.msgType || msg.Command || msg.cmd;
    if (name !== 'heartbeat') {
      log('<-', JSON.stringify(msg).slice(0, 200));
      ctx.state.received.push(msg);
      if (ctx.state.received.length > 500) ctx.state.received.shift();
    }
    try {
      if (ctx.companion[name]) ctx.companion[name](ws, msg);
    } catch (e) { log('companion handler failed:', e.stack); }
  });
  ws.on('close', () => log('companion: add-in disconnected'));
});

// ---- the web API (HTTP) ---------------------------------------------------------------------
// A route is "METHOD /path", where a ":name" part of the path matches one segment; a /stub/
// route written with POST answers GET too.
function route(method, pathname) {
  for (const table of [ctx.api, ctx.stub]) {
    for (const key of Object.keys(table)) {
      const [m, pattern] = key.split(' ');
      if (m !== method && !(table === ctx.stub && m === 'POST' && method === 'GET')) continue;
      const names = [];
      const re = new RegExp('^' + pattern.replace(/[.*+?^${}()|[\]\\]/g, '\\$&').replace(/:(\w+)/g, (_, n) => { names.push(n); return '([^/]+)'; }) + '$');
      const match = re.exec(pathname);
      if (match) return { handler: table[key], params: Object.fromEntries(names.map((n, i) => [n, decodeURIComponent(match[i + 1])])) };
    }
  }
  return null;
}

http.createServer((req, res) => {
  const chunks = [];
  req.on('data', (c) => chunks.push(c));
  req.on('end', async () => {
    const url = new URL(req.url, 'http://localhost');
    req.host = (req.headers.host || opts.bind).replace(/:\d+$/, '');
    req.rawBody = Buffer.concat(chunks);
    const body = Object.fromEntries(url.searchParams);
    try { if (chunks.length) Object.assign(body, JSON.parse(req.rawBody.toString('utf8'))); } catch (e) { }
    log('http', req.method, url.pathname);
    const found = route(req.method, url.pathname);
    let answer;
    try {
      answer = found ? await found.handler(req, body, found.params, url) : undefined;
    } catch (e) {
      log('http handler failed:', e.stack);
      res.writeHead(500, { 'Content-Type': 'application/json' });
      return res.end(JSON.stringify(ctx.fail(500, e.message)));
    }
    if (answer === undefined) {
      res.writeHead(404, { 'Content-Type': 'application/json' });
      return res.end(JSON.stringify(ctx.fail(404, `Not found: ${req.method} ${url.pathname}`)));
    }
    if (answer && answer.raw) {
      res.writeHead(200, Object.assign({ 'Content-Type': answer.type }, answer.headers));
      return res.end(answer.body);
    }
    res.writeHead(200, { 'Content-Type': 'application/json; charset=utf-8' });
    res.end(JSON.stringify(answer));
  });
}).listen(Number(opts['api-port']), opts.bind, () => log(`web API on ${opts.bind}:${opts['api-port']}, companion on ${opts.bind}:${opts['ws-port']}`));
