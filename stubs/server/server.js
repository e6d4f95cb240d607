// Stand-in for the two programs the add-in talks to on this machine, which can't be had here:
// the companion desktop program (WebSocket, one JSON object per text frame; the add-in names its
// command in act/op/type/action/msgType/Command, the companion in cmd) and the product's web API
// (HTTP, JSON bodies, the user's session in the Cookie header). It answers from its own memory:
// the users it was started with, the login ids, codes and session tokens it issued. The phone
// and the companion's own windows are acted through plain requests under /stub/ (see README).
//
//   node stubs/server/server.js [--user phone,password,name,id[,email]]... [--bind 127.0.0.1]
//                               [--api-port 5380] [--ws-port 5381] [--secret text]
'use strict';
const http = require('http');
const crypto = require('crypto');
const zlib = require('zlib');
const { WebSocketServer } = require('ws');

// ---- options --------------------------------------------------------------------------------
const opts = { user: [], bind: '127.0.0.1', 'api-port': 5380, 'ws-port': 5381, secret: 'stand-in' };
for (let i = 2; i < process.argv.length; i++) {
  const m = /^--([\w-]+)$/.exec(process.argv[i]);
  if (!m || !(m[1] in opts)) throw new Error('unknown option ' + process.argv[i]);
  const value = process.argv[++i];
  if (Array.isArray(opts[m[1]])) opts[m[1]].push(value); else opts[m[1]] = value;
}
if (opts.user.length === 0) opts.user.push('13800000000,secret,Teacher Wang,1001,teacher@example.com');
const users = opts.user.map((spec) => {
  const [phone, password, name, id, email] = spec.split(',');
  return { phone, password, name, id, email: email || '', school: 'Stand-in School', joined: '2024-09-01T08:00:00' };
});

const state = { logins: {}, sms: {}, received: [], reports: [] };
const log = (...a) => console.log(new Date().toISOString().slice(11, 19), ...a);

// ---- users and sessions ---------------------------------------------------------------------
// A session token is the user id signed with the secret, so a token stays valid when the
// stand-in is started again with the same secret.
const sign = (id) => crypto.createHmac('sha256', opts.secret).update(String(id)).digest('hex').slice(0, 32);
const tokenOf = (user) => user.id + '.' + sign(user.id);
function userOfToken(token) {
  const [id, sig] = String(token || '').split('.');
  return sig && sig === sign(id) ? users.find((u) => u.id === id) : undefined;
}
function userOfRequest(req) {
  const m = /(?:^|;\s*)sessionid=([^;]+)/.exec(req.headers.cookie || '');
  const bearer = /^Bearer (.+)$/.exec(req.headers.authorization || '');
  return userOfToken(m ? m[1] : bearer && bearer[1]);
}
const plainPhone = (number) => String(number || '').replace(/^\+86/, '');

// The user as the add-in reads it after a login (RainUserBase).
function userJson(user, host) {
  const token = tokenOf(user);
  return {
    UserId: user.id, Cookie: 'sessionid=' + token, Auth: token, Name: user.name, Nickname: user.name,
    School: user.school, DateJoined: user.joined, Avatar: `http://${host}:${opts['api-port']}/avatar/${user.id}.png`,
    User_On_Lessons: [],
  };
}

// The add-in's AES scheme for passwords sent to the web API (Utils.GetEncryptString).
const AES_TOKEN = 'RainClassroomAddinKeyPaddingAbcdefghijklmnopqrstuvwxyz0123456789';
function decrypt(cipher, key) {
  const add = 43 - key.length;
  const keyStr = add <= 0 ? key.slice(0, 43) : key + AES_TOKEN[add % AES_TOKEN.length].repeat(add);
  const keyBytes = Buffer.from(keyStr + '=', 'base64');
  const decipher = crypto.createDecipheriv('aes-256-cbc', keyBytes, keyBytes.subarray(0, 16));
  decipher.setAutoPadding(false);
  let plain = Buffer.concat([decipher.update(Buffer.from(cipher, 'base64')), decipher.final()]);
  const pad = plain[plain.length - 1];
  if (pad > 0 && pad <= 32) plain = plain.subarray(0, plain.length - pad);
  return plain.toString('utf8');
}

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
function png(text, size) {
  const rgb = crypto.createHash('md5').update(text).digest().subarray(0, 3);
  const row = Buffer.concat([Buffer.from([0]), Buffer.concat(Array(size).fill(rgb))]);
  const header = Buffer.alloc(13);
  header.writeUInt32BE(size, 0); header.writeUInt32BE(size, 4); header[8] = 8; header[9] = 2;
  return Buffer.concat([Buffer.from('89504e470d0a1a0a', 'hex'), chunk('IHDR', header),
    chunk('IDAT', zlib.deflateSync(Buffer.concat(Array(size).fill(row)))), chunk('IEND', Buffer.alloc(0))]);
}

// ---- the companion program (WebSocket) ------------------------------------------------------
const wss = new WebSocketServer({ host: opts.bind, port: Number(opts['ws-port']) });
const send = (ws, msg) => { log('->', JSON.stringify(msg).slice(0, 200)); ws.send(JSON.stringify(msg)); };
const connections = () => [...wss.clients];

function loginSuccess(ws, user, loginid) {
  ws.userId = user.id;
  for (const id of Object.keys(state.logins)) if (state.logins[id].ws === ws) delete state.logins[id];
  send(ws, { cmd: 'loginsuccess', userid: user.id, loginid, data: userJson(user, ws.host), updateversion: false });
}

const companion = {
  heartbeat: (ws) => send(ws, { cmd: 'heartbeat' }),
  login: (ws) => send(ws, { cmd: 'showlogin', switch: false, bluetooth: false }),
  relogin: (ws) => send(ws, { cmd: 'showlogin', switch: true, bluetooth: false }),
  // A login window asks for a code to scan: the connection to the server is made and a new
  // login id issued; its QR code is the address the phone opens.
  connectremote: (ws) => {
    send(ws, { cmd: 'remoteconnected', connected: true });
    const loginid = crypto.randomBytes(8).toString('hex');
    state.logins[loginid] = { ws, at: Date.now() };
    send(ws, { cmd: 'qrcode', loginid, expire: 60, qrcode: `http://${ws.host}:${opts['api-port']}/stub/scan?loginid=${loginid}` });
  },
  closeremote: (ws) => {
    for (const id of Object.keys(state.logins)) if (state.logins[id].ws === ws) delete state.logins[id];
  },
  verifycode: (ws, msg) => {
    const login = state.logins[msg.ID];
    if (login && login.code && login.code === msg.Code) return loginSuccess(ws, login.user, msg.ID);
    send(ws, { cmd: 'verifycode', loginid: msg.ID, error: true });
  },
  hello: (ws, msg) => {
    const user = userOfToken(msg.auth || msg.connect_key);
    ws.userId = user && user.id === String(msg.userid || msg.user_id) ? user.id : undefined;
    log(ws.userId ? `hello from user ${ws.userId}` : 'hello with an unknown session');
  },
  logoff: (ws, msg) => {
    ws.userId = undefined;
    send(ws, { cmd: 'logout', userid: msg.userId });
  },
  switchconfigindex: (ws, msg) => { ws.configIndex = msg.configIndex; },
};

wss.on('connection', (ws, req) => {
  ws.host = (req.headers.host || opts.bind).replace(/:\d+$/, '');
  log('companion: add-in connected');
  ws.on('message', (data) => {
    let msg;
    try { msg = JSON.parse(data); } catch (e) { return log('bad message', String(data)); }
    const name = msg.act || msg.op || msg.type || msg.action || msg.msgType || msg.Command || msg.cmd;
    if (name !== 'heartbeat') {
      log('<-', JSON.stringify(msg).slice(0, 200));
      state.received.push(msg);
      if (state.received.length > 500) state.received.shift();
    }
    if (companion[name]) companion[name](ws, msg);
  });
  ws.on('close', () => log('companion: add-in disconnected'));
});

// ---- the web API (HTTP) ---------------------------------------------------------------------
const ok = (data) => ({ Status: 200, Success: true, Msg: '', data });
const fail = (status_code, Msg) => ({ Status: 400, Success: false, status_code, Msg });

const api = {
  'POST /pc/login/send_sms_login_code': (req, body) => {
    const phone = plainPhone(body.number);
    if (!/^1\d{10}$/.test(phone)) return fail(300401, 'Wrong phone number format');
    if (!users.some((u) => u.phone === phone)) return fail(300409, 'No account for this phone number');
    const code = String(crypto.randomInt(100000, 1000000));
    state.sms[phone] = { code, at: Date.now() };
    log(`SMS code for ${phone}: ${code}`);
    return ok(null);
  },
  'POST /pc/login/verify_pwd_login_pc': (req, body) => {
    const name = String(body.name || '');
    const user = body.type === 'E' ? users.find((u) => u.email && u.email === name) : users.find((u) => u.phone === plainPhone(name));
    if (!user) return fail(300409, 'No account');
    if (body.type === 'PC') {
      const sms = state.sms[user.phone];
      if (!sms || sms.code !== body.pwd || Date.now() - sms.at > 300000) return fail(300405, 'The code is wrong or expired');
      delete state.sms[user.phone];
    } else {
      const key = 'RainID' + (body.type === 'E' ? name.split('@')[0].replace(/\./g, '') : name);
      let plain = null;
      try { plain = decrypt(String(body.pwd || ''), key); } catch (e) { }
      if (plain !== user.password) return fail(300410, 'Wrong password');
    }
    return ok(userJson(user, req.host));
  },
  // The add-in's use report after a login (InstallationReporter).
  'POST /api/v3/report/collect': (req, body) => {
    state.reports.push(body);
    return ok(null);
  },
};

// The phone and the companion's windows, acted by hand or by tests.
const stub = {
  'GET /stub/': () => ({
    users: users.map((u) => ({ id: u.id, phone: u.phone, name: u.name, email: u.email })),
    logins: Object.keys(state.logins).map((id) => ({ loginid: id, code: state.logins[id].code })),
    sms: state.sms,
    connections: connections().map((ws) => ({ userId: ws.userId, configIndex: ws.configIndex })),
    received: state.received,
  }),
  // The phone scans a login QR code (the newest when no loginid is given) as the user named by
  // id or phone (the first user when none). With code=1 the phone shows a 4-digit code to type
  // into the login window instead of signing in at once.
  'POST /stub/scan': (req, body) => {
    const ids = Object.keys(state.logins);
    const loginid = body.loginid || ids[ids.length - 1];
    const login = state.logins[loginid];
    if (!login) return fail(404, 'No such login id');
    const user = body.user ? users.find((u) => u.id === body.user || u.phone === body.user) : users[0];
    if (!user) return fail(404, 'No such user');
    if (String(body.code) === '1') {
      Object.assign(login, { user, code: String(crypto.randomInt(1000, 10000)) });
      log(`login code for ${loginid}: ${login.code}`);
      send(login.ws, { cmd: 'sendcode', loginid });
      return ok({ loginid, code: login.code });
    }
    loginSuccess(login.ws, user, loginid);
    return ok({ loginid });
  },
  // The account is signed in elsewhere: the add-in of that user is told.
  'POST /stub/kick': (req, body) => {
    const targets = connections().filter((ws) => ws.userId && (!body.user || ws.userId === body.user));
    targets.forEach((ws) => { send(ws, { cmd: 'forcelogout', userid: ws.userId }); ws.userId = undefined; });
    return ok({ count: targets.length });
  },
};

http.createServer((req, res) => {
  const chunks = [];
  req.on('data', (c) => chunks.push(c));
  req.on('end', () => {
    const url = new URL(req.url, 'http://localhost');
    req.host = (req.headers.host || opts.bind).replace(/:\d+$/, '');
    let body = Object.fromEntries(url.searchParams);
    try { if (chunks.length) Object.assign(body, JSON.parse(Buffer.concat(chunks).toString('utf8'))); } catch (e) { }
    const avatar = /^\/avatar\/(\w+)\.png$/.exec(url.pathname);
    log('http', req.method, url.pathname);
    if (avatar) {
      res.writeHead(200, { 'Content-Type': 'image/png' });
      return res.end(png(avatar[1], 64));
    }
    const key = `${req.method} ${url.pathname}`;
    const handler = api[key] || stub[key] || (req.method === 'GET' && stub[`POST ${url.pathname}`]);
    if (!handler) {
      res.writeHead(404, { 'Content-Type': 'application/json' });
      return res.end(JSON.stringify(fail(404, 'Not found: ' + key)));
    }
    res.writeHead(200, { 'Content-Type': 'application/json; charset=utf-8' });
    res.end(JSON.stringify(handler(req, body, url)));
  });
}).listen(Number(opts['api-port']), opts.bind, () => log(`web API on ${opts.bind}:${opts['api-port']}, companion on ${opts.bind}:${opts['ws-port']}`));
